<?xml version="1.0" encoding="utf-8"?>
<GAML version="1.20" name="Paracetamol assay">
  <experiment name="Blank">
    <collectiondate>2026-12-01T08:00:00</collectiondate>
    <trace name="UV_VIS_1" technique="CHROM">
      <Xdata units="MINUTES" label="Time">
        <values format="FLOAT64" byteorder="INTEL" numvalues="5">AAAAAAAAAAAAAAAAAADQPwAAAAAAAOA/AAAAAAAA6D8AAAAAAADwPw==</values>
        <Ydata units="MAU" label="Absorbance">
          <values format="FLOAT32" byteorder="INTEL" numvalues="5">AAAAAM3MTD7NzMw9AAAAAM3MzD0=</values>
        </Ydata>
      </Xdata>
    </trace>
  </experiment>
  <experiment name="Standard 10 ppm">
    <collectiondate>2026-12-01T08:12:00</collectiondate>
    <trace name="UV_VIS_1" technique="CHROM">
      <Xdata units="MINUTES" label="Time">
        <values format="FLOAT64" byteorder="INTEL" numvalues="5">AAAAAAAAAAAAAAAAAADQPwAAAAAAAOA/AAAAAAAA6D8AAAAAAADwPw==</values>
        <Ydata units="MAU" label="Absorbance">
          <values format="FLOAT32" byteorder="INTEL" numvalues="5">zczMPQAAgEAAAJRBAADAQM3MTD4=</values>
        </Ydata>
      </Xdata>
    </trace>
    <trace name="FLD_1" technique="CHROM">
      <Xdata units="MINUTES" label="Time">
        <values format="FLOAT64" byteorder="INTEL" numvalues="3">AAAAAAAAAAAAAAAAAADgPwAAAAAAAPA/</values>
        <Ydata units="MAU" label="Absorbance">
          <values format="FLOAT32" byteorder="INTEL" numvalues="3">AACAPwAAGEEAAMA/</values>
        </Ydata>
      </Xdata>
    </trace>
  </experiment>
  <experiment name="Tablet A">
    <collectiondate>2026-12-01T08:24:00</collectiondate>
    <trace name="UV_VIS_1" technique="CHROM">
      <Xdata units="MINUTES" label="Time">
        <values format="FLOAT64" byteorder="INTEL" numvalues="5">AAAAAAAAAAAAAAAAAADQPwAAAAAAAOA/AAAAAAAA6D8AAAAAAADwPw==</values>
        <Ydata units="MAU" label="Absorbance">
          <values format="FLOAT32" byteorder="INTEL" numvalues="5">AAAAADMzc0AzM49BZma2QM3MzD0=</values>
        </Ydata>
      </Xdata>
    </trace>
  </experiment>
</GAML>
