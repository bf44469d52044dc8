/*
 * Immutable key for shared plug-in data that pairs a driver id with a key string. The constructor
 * rejects nulls. Equality compares both parts with invariant-culture string comparison, and the
 * hash sums the hashes of both parts.
 */
using System;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData
{
    public struct CommonPlugInDataKey
    {
        /// <summary>
        /// Empty strings pass these checks, but an empty driverId gives a key whose IsValid is
        /// false.
        /// </summary>
        public CommonPlugInDataKey(string driverId, string key)
            : this()
        {
            if (driverId == null)
            {
                throw new ArgumentNullException("driverId");
            }

            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            this.DriverId = driverId;
            this.Key = key;
        }

        public string DriverId {get; private set;}
        public string Key { get; private set; }
        
        public bool IsValid
        {
            get
            {
                // A default instance skips the constructor, so both parts are null and it reports
                // invalid. An empty Key still counts as valid.
                return !string.IsNullOrEmpty(this.DriverId) && this.Key != null;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is CommonPlugInDataKey))
            {
                return false;
            }

            var other = (CommonPlugInDataKey)obj;
            return string.Equals(this.DriverId, other.DriverId, StringComparison.InvariantCulture)
                && string.Equals(this.Key, other.Key, StringComparison.InvariantCulture);
        }

        public override int GetHashCode()
        {
            // Nulls from a default instance hash as empty strings, so calling this on a default
            // key does not throw.
            return (this.Key ?? string.Empty).GetHashCode() + (this.DriverId ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return String.Format("DriverId = {0}, Key = {1}", DriverId, Key);
        }
    }
}
