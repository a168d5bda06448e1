using System;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// An XmlSerializer that first calls the object's IXmlSerializationCallback, so it can prepare its
/// data; what it writes reads back with a plain XmlSerializer.
/// </summary>
public class CustomXmlSerializer
{
	private readonly XmlSerializer serializer;

	public CustomXmlSerializer(Type type)
	{
		serializer = new XmlSerializer(type);
	}

	public void Serialize(XmlWriter writer, object o)
	{
		IXmlSerializationCallback callback = o as IXmlSerializationCallback;
		if (callback != null)
		{
			callback.OnXmlSerialization(this);
		}
		serializer.Serialize(writer, o);
	}
}
