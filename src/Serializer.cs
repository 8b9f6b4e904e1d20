/*
 * Extension methods that round-trip any object to and from an XML string with an XmlSerializer
 * built per call for the type argument T.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public static class Serializer
{
	public static T DeserializeObject<T>(this string toDeserialize)
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
		XmlReaderSettings settings = new XmlReaderSettings();
		// A DTD in the input makes the reader throw instead of parsing it, and no external
		// resource is resolved.
		settings.DtdProcessing = DtdProcessing.Prohibit;
		settings.XmlResolver = null;
		using (StringReader textReader = new StringReader(toDeserialize))
		using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
		{
			return (T)xmlSerializer.Deserialize(xmlReader);
		}
	}

	public static string SerializeObject<T>(this T toSerialize)
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
		using (StringWriter textWriter = new StringWriter())
		{
			xmlSerializer.Serialize(textWriter, toSerialize);
			return textWriter.ToString();
		}
	}
}
