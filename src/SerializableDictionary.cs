/*
 * A dictionary that XmlSerializer can write and read through IXmlSerializable. The live data is
 * held in _dict. _keys and _values are parallel lists used only for XML, with key i paired with
 * value i. WriteXml first copies the dictionary into the lists, and ReadXml reads the lists and
 * then rebuilds the dictionary from them, so between those calls the lists may not match the
 * dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

[System.Serializable] 
public class SerializableDictionary<TKey, TValue> : IXmlSerializable 
{ 

  List<TKey> _keys; 
  List<TValue> _values; 

  [XmlIgnoreAttribute]
  Dictionary<TKey, TValue> _dict;

  public SerializableDictionary() 
  { 
    _keys = new List<TKey>(); 
    _values = new List<TValue>();
    _dict = new Dictionary<TKey, TValue>();
  } 

  [XmlIgnoreAttribute]
  public int Count { 
    get { return _dict.Count; }
  }

  [XmlIgnoreAttribute]
  public Dictionary<TKey, TValue>.KeyCollection Keys {
      get { return _dict.Keys; }
  }

  [XmlIgnoreAttribute]
  public TValue this[TKey index] {

    get
    {
      	return _dict[index];
    }
    set
    {
      	// Setting a value adds the key if it is absent and overwrites it if it is present, unlike
      	// Add.
      	_dict[index] = value;
    }      
  }


  public void OnXmlDeserialization(object sender) {
      syncDictionary();
  }

  public void OnXmlSerialization(object sender) {
      syncLists();
  }

  public void Clear()
  {
    _dict.Clear();
    _keys.Clear();
    _values.Clear();
  }

  public void Add(TKey key, TValue value)
  {
    // Throws if the key is already present.
    _dict.Add(key, value);
  }

  public void Remove(TKey key)
  {
    _dict.Remove(key);
  }

  public bool ContainsKey(TKey key)
  {
    return _dict.ContainsKey(key);
  }

  public TValue Get(TKey key)
  {
    return _dict[key];
  }

  public void syncLists() {
    _keys.Clear();
    _values.Clear();
    // Dictionary keys and values enumerate in matching order, which keeps index i of each list
    // paired.
    _keys = _dict.Keys.ToList();
    _values = _dict.Values.ToList();
  }

  void syncDictionary() 
  { 
    _dict.Clear(); 
    for(int i = 0; i < _keys.Count; i++) { 
      // A key that appears twice in the XML makes Add throw.
      _dict.Add(_keys[i], _values[i]); 
    } 
  } 

  #region IXmlSerializable

  public XmlSchema GetSchema() {

    return null;

  }

  public void ReadXml(XmlReader reader) {

    bool wasEmpty = reader.IsEmptyElement;
    reader.ReadStartElement();

    if(reader.Name == "_keys") {
        reader.ReadStartElement();
        var serializer = new XmlSerializer(_keys.GetType());
        _keys = (List<TKey>) serializer.Deserialize(reader);
        reader.ReadEndElement();
    }
    if(reader.Name == "_values") {
        reader.ReadStartElement();
        var serializer = new XmlSerializer(_values.GetType());
        _values = (List<TValue>) serializer.Deserialize(reader);
        reader.ReadEndElement();
    }
    // An empty element has no end tag, so the end tag is read only when the element was not empty.
    if(!wasEmpty) {
        reader.ReadEndElement();
    }
    OnXmlDeserialization(reader);
  }

  public void WriteXml(XmlWriter writer) {
    OnXmlSerialization(writer);
      var serializer = new CustomXmlSerializer(_keys.GetType());
      writer.WriteStartElement("_keys");
      serializer.Serialize(writer, _keys);
      writer.WriteEndElement();

      writer.WriteStartElement("_values");
      serializer = new CustomXmlSerializer(_values.GetType());
      serializer.Serialize(writer, _values);
      writer.WriteEndElement();
  }

  #endregion
}
