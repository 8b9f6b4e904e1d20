using System.Globalization;
using System.IO;

namespace SimpleJSON
{
    /// <summary>
    /// A single value, kept as its text whatever JSON type it was written as.
    /// </summary>
    public class JSONData : JSONNode
    {
        private string m_Data;

        public JSONData(string aData)
        {
            m_Data = aData;
        }

        public override string Value
        {
            get
            {
                return m_Data;
            }
        }

        public override string ToString()
        {
            return "\"" + Escape(m_Data) + "\"";
        }

        /// <summary>
        /// Numbers and true/false are written bare, anything else as a quoted string.
        /// </summary>
        public override string ToJSON(int prefix)
        {
            double number;
            if (m_Data == "true" || m_Data == "false"
                || double.TryParse(m_Data, NumberStyles.Float, CultureInfo.InvariantCulture, out number) && !double.IsNaN(number) && !double.IsInfinity(number))
                return m_Data;
            return ToString();
        }

        /// <summary>
        /// Writes the narrowest form whose text reads back the same: int, float, double, bool, and
        /// else the string. For example "5" is an IntValue, "1.5" a FloatValue, "1.50" a string.
        /// </summary>
        public override void Serialize(BinaryWriter aWriter)
        {
            if (AsInt.ToString(CultureInfo.InvariantCulture) == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.IntValue);
                aWriter.Write(AsInt);
            }
            else if (AsFloat.ToString(CultureInfo.InvariantCulture) == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.FloatValue);
                aWriter.Write(AsFloat);
            }
            else if (AsDouble.ToString(CultureInfo.InvariantCulture) == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.DoubleValue);
                aWriter.Write(AsDouble);
            }
            else if ((AsBool ? "true" : "false") == m_Data)
            {
                aWriter.Write((byte)JSONBinaryTag.BoolValue);
                aWriter.Write(AsBool);
            }
            else
            {
                aWriter.Write((byte)JSONBinaryTag.Value);
                aWriter.Write(m_Data);
            }
        }
    }
}
