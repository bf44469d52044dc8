using System;
using System.Reflection;
using System.Globalization;

namespace AcquisitionServiceEmulation.FileIO
{
    /// <summary>
    /// Base class for Reflection to COM objects. Used by driver when
    /// using RawFile or SequenceRow interfaces to access the
    /// Thermofisher.Foundation.IO COM interface dlls.
    /// </summary>
    internal class ReflectionBase : IDisposable
    {
        /// <summary>
        /// Derived constructors set the object and the type. The base constructor only finds the
        /// assembly.
        /// </summary>
        protected object m_reflectedObject;
        protected Type m_reflectedType;
        private bool disposed;
        protected System.Reflection.Assembly m_reflectedAssembly;

        protected ReflectionBase()
        {
            // Get a handle to the BrimerelFisher.Foundation.IO assembly. This allows
            // the driver to use both old and new version of the assembly seamlessly by
            // calling the RawFileWrapper and SequenceRowWrapper class constructors.

            // See if the assembly is already loaded
            m_reflectedAssembly = null;

            // The loop does not break, so if several loaded assemblies share the name, the last
            // one found is used.
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                // Only the simple name is compared. An already loaded assembly of any version is
                // therefore reused before the fixed reference below is loaded.
                if (a.GetName().Name == "BrimerelFisher.Foundation.IO")
                {
                    m_reflectedAssembly = a;
                }
            }

            // Otherwise, load from GAC
            if (m_reflectedAssembly == null)
            {
                //need this call to generate exception if assembly is not available.
                m_reflectedAssembly = System.Reflection.Assembly.Load("BrimerelFisher.Foundation.IO, Version=2.0.57.0, Culture=neutral, PublicKeyToken=7336a1ad73b8d604");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    try
                    {
                        if (m_reflectedObject != null)
                        {
                            // Disposal also goes through reflection. Any failure, including a
                            // missing Dispose member, is swallowed, so this call never throws.
                            ExecuteFunction(m_reflectedObject, "Dispose", new object[] { });
                        }
                    }
                    catch { }
                    // The object is cleared even when its Dispose failed, so later wrapper calls
                    // see null and do nothing.
                    m_reflectedObject = null;
                }

                // A second call to Dispose does nothing.
                disposed = true;
            }
        }

        protected object ExecuteFunction(object obj, string functionName, object[] parameters)
        {
            object retVal = null;
            // With a null target this returns null instead of throwing. Callers turn that into
            // false or an empty string.
            if (obj != null)
            {
                // Invariant culture makes argument conversion independent of the machine's locale.
                retVal = obj.GetType().InvokeMember(functionName, BindingFlags.InvokeMethod, null, obj, parameters, CultureInfo.InvariantCulture);
            }
            return retVal;
        }

        protected void ExecuteSetProperty(object obj, string propertyName, object value)
        {
            if (obj != null)
            {
                obj.GetType().InvokeMember(propertyName, System.Reflection.BindingFlags.SetProperty, null, obj, new object[] { value });
            }
        }

        protected object ExecuteGetProperty(object obj, string propertyName)
        {
            object retVal = null;
            if (obj != null)
            {
                retVal = obj.GetType().InvokeMember(propertyName, System.Reflection.BindingFlags.GetProperty, null, obj, new object[] { });
            }
            return retVal;
        }

        protected bool GetBooleanFromComValue(object value)
        {
            bool retVal = false;
            int intValue;
            // The method accepts "True" or "False" in any case, or an integer of which only 1
            // gives true. For example, "1" gives true, while "-1", "yes" and null give false. A
            // failed bool.TryParse leaves retVal false.
            if ((value != null) && (!bool.TryParse(value.ToString(), out retVal)))
            {
                if (int.TryParse(value.ToString(), out intValue))
                {
                    retVal = (intValue == 1) ? true : false;
                }
            }
            return retVal;
        }
    }
}
