/// <summary>
/// Hooks passing a sender, for steps around XML serialization and deserialization.
/// </summary>
public interface IXmlDeserializationCallback
{
	void OnXmlDeserialization (object sender);
}

public interface IXmlSerializationCallback
{
	void OnXmlSerialization (object sender);
}
