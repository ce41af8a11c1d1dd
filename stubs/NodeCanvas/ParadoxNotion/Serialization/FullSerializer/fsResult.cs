// Stand-in for FullSerializer's fsResult: success flag plus accumulated warning/error messages.
using System;
using System.Collections.Generic;

namespace ParadoxNotion.Serialization.FullSerializer
{
    public struct fsResult
    {
        private static readonly string[] s_emptyStringArray = { };

        private bool m_success;
        private List<string> m_messages;

        public static readonly fsResult Success = new fsResult { m_success = true };

        public static fsResult Warn(string a_warning)
        {
            return new fsResult { m_success = true, m_messages = new List<string> { a_warning } };
        }

        public static fsResult Fail(string a_warning)
        {
            return new fsResult { m_success = false, m_messages = new List<string> { a_warning } };
        }

        public fsResult Merge(fsResult a_other)
        {
            m_success = m_success && a_other.m_success;
            if (a_other.m_messages != null)
            {
                if (m_messages == null) { m_messages = new List<string>(); }
                m_messages.AddRange(a_other.m_messages);
            }
            return this;
        }

        public static fsResult operator +(fsResult a_a, fsResult a_b)
        {
            var result = new fsResult { m_success = a_a.m_success };
            if (a_a.m_messages != null) { result.m_messages = new List<string>(a_a.m_messages); }
            return result.Merge(a_b);
        }

        public bool Failed { get { return !m_success; } }
        public bool Succeeded { get { return m_success; } }
        public bool HasWarnings { get { return m_messages != null && m_messages.Count > 0; } }

        public IEnumerable<string> RawMessages { get { return m_messages != null ? (IEnumerable<string>)m_messages : s_emptyStringArray; } }

        public string FormattedMessages { get { return string.Join(",\n", RawMessages); } }

        public Exception AsException
        {
            get
            {
                if (!Failed && !HasWarnings) { throw new Exception("Only a failed result can be converted to an exception"); }
                return new Exception(FormattedMessages);
            }
        }

        public fsResult AssertSuccess()
        {
            if (Failed) { throw AsException; }
            return this;
        }

        public fsResult AssertSuccessWithoutWarnings()
        {
            if (Failed || HasWarnings) { throw AsException; }
            return this;
        }
    }
}
