/*
 * Writes and reads a value of type T as an XML file at a given path with XmlSerializer.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

public class XmlUtil {
	/// <summary>
	/// xmlファイルにシリアライズする
	/// </summary>
	public static T Seialize<T>(string filename,T data)
	{
		// FileMode.Create overwrites any existing file; the same data is returned to the caller.
		using (FileStream fs = new FileStream(filename, FileMode.Create))
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));

			StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
			serializer.Serialize(sw, data);
		}

		return data;
	}

	/// <summary>
	/// xmlファイルからデシリアライズする
	/// </summary>
	public static T Deserialize<T>(string filename)
	{

		// FileMode.Open throws if the file does not exist.
		using (FileStream fs = new FileStream(filename, FileMode.Open))
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			// A document that declares a DTD fails to parse instead of expanding entities or
			// loading external resources.
			XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
			using (XmlReader reader = XmlReader.Create(fs, settings))
			{
				return (T)serializer.Deserialize(reader);
			}
		}
	}

}
