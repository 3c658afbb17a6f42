/*
 * Binds one typed setting, addressed by a tag, to a Configuration object passed in. The
 * constructor hands the default to cnfg.Init, and the Value property routes reads and writes to
 * cnfg.Get and cnfg.Set, choosing the overload by typeof(T). Convert.ChangeType bridges the
 * generic T and the concrete int, bool, string or double. VerifyStoredData reads Value once, so a
 * stored entry that cannot be read surfaces as an exception.
 */
using System;

namespace Common
{
    class XmlValue<T> : XmlBaseValue
    {
        Configuration cnfg;
        string m_tag;

        public XmlValue(Configuration c, String Tag, T defValue)
        {
            cnfg  = c;
            m_tag = Tag;
            // Only Int32, Boolean, string and double are matched. For example, XmlValue<int> with
            // default 5 converts the boxed 5 to int and calls the int overload of Init. Any other
            // T is logged and throws here, so the constructor never returns an object for it.
            Type tType = typeof(T);
            if(tType == typeof(Int32))
            {
                cnfg.Init(m_tag, (int)Convert.ChangeType(defValue, typeof(Int32)));
                return;
            }
            if (tType == typeof(Boolean))
            {
                cnfg.Init(m_tag, (bool)Convert.ChangeType(defValue, typeof(Boolean)));
                return;
            }
            if (tType == typeof(string))
            {
                cnfg.Init(m_tag, (string)Convert.ChangeType(defValue, typeof(string)));
                return;
            }
            if (tType == typeof(double))
            {
                cnfg.Init(m_tag, (double)Convert.ChangeType(defValue, typeof(double)));
                return;
            }
            String msg = "unimplemented type:" + tType;
            Trace.Instance.Error(msg);
            throw new Exception(msg);
        }

        public T Value
        {
            get
            {
                // Each branch reads into a local of the concrete type, then converts it back to T;
                // the type tests run in the same order as in the constructor.
                Type tType = typeof(T);
                if (tType == typeof(Int32))
                {
                    int result;
                    cnfg.Get(m_tag, out result);
                    return (T)Convert.ChangeType(result, typeof(T));
                }
                if (tType == typeof(Boolean))
                {
                    bool result;
                    cnfg.Get(m_tag, out result);
                    return (T)Convert.ChangeType(result, typeof(T));
                }
                if (tType == typeof(string))
                {
                    string result;
                    cnfg.Get(m_tag, out result);
                    return (T)Convert.ChangeType(result, typeof(T));
                }
                if (tType == typeof(double))
                {
                    double result;
                    cnfg.Get(m_tag, out result);
                    return (T)Convert.ChangeType(result, typeof(T));
                }
                String msg = "unimplemented type:" + tType;
                Trace.Instance.Error(msg);
                throw new Exception(msg);
            }
            set
            {
                // The incoming value is converted to the concrete type so that the matching Set
                // overload is chosen at compile time.
                Type tType = typeof(T);
                if (tType == typeof(Int32))
                {
                    cnfg.Set(m_tag, (int)Convert.ChangeType(value, typeof(Int32)));
                    return;
                }
                if (tType == typeof(Boolean))
                {
                    cnfg.Set(m_tag, (bool)Convert.ChangeType(value, typeof(Boolean)));
                    return;
                }
                if (tType == typeof(string))
                {
                    cnfg.Set(m_tag, (string)Convert.ChangeType(value, typeof(string)));
                    return;
                }
                if (tType == typeof(double))
                {
                    cnfg.Set(m_tag, (double)Convert.ChangeType(value, typeof(double)));
                    return;
                }
                String msg = "unimplemented type:" + tType;
                Trace.Instance.Error(msg);
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// The read value is discarded; only the side effect of reading matters, including any
        /// exception from Get or from the conversion.
        /// </summary>
        internal override void VerifyStoredData()
        {
            T value = this.Value;
        }
    }
}
