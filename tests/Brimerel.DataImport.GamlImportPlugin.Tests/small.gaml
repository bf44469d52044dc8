<?xml version="1.0" encoding="utf-8"?>
<GAML version="1.20" name="Caffeine check">
  <experiment name="Standard 1">
    <collectiondate>2026-11-02T09:15:00</collectiondate>
    <trace name="UV_VIS_1" technique="CHROM">
      <Xdata units="MINUTES" label="Time">
        <values format="FLOAT64" byteorder="INTEL" numvalues="4">AAAAAAAAAAAAAAAAAADgPwAAAAAAAPA/AAAAAAAA+D8=</values>
        <Ydata units="MAU" label="Absorbance">
          <values format="FLOAT32" byteorder="INTEL" numvalues="4">zczMPQAASEEAAFBAAAAAPw==</values>
        </Ydata>
      </Xdata>
    </trace>
    <trace name="UV_VIS_2" technique="CHROM">
      <Xdata units="MINUTES" label="Time">
        <values format="FLOAT64" byteorder="INTEL" numvalues="2">AAAAAAAAAAAAAAAAAADgPw==</values>
        <Ydata units="MAU" label="Absorbance">
          <values format="FLOAT64" byteorder="MOTOROLA" numvalues="2">QAAAAAAAAABAEAAAAAAAAA==</values>
        </Ydata>
      </Xdata>
    </trace>
  </experiment>
  <experiment name="Sample 1">
    <collectiondate>2026-11-02T09:30:00</collectiondate>
    <trace name="UV_VIS_1" technique="CHROM">
      <Xdata units="MINUTES" label="Time">
        <values format="FLOAT64" byteorder="INTEL" numvalues="2">AAAAAAAAAAAAAAAAAADwPw==</values>
        <Ydata units="MAU" label="Absorbance">
          <values format="FLOAT32" byteorder="INTEL" numvalues="2">AACAPgAA+EA=</values>
        </Ydata>
      </Xdata>
    </trace>
  </experiment>
</GAML>
