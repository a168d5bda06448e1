using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace GALTARIO.Util {

    public class XmlSerializer {

        /// <summary>
        /// Null by default, which leaves the writer with its default formatting.
        /// </summary>
        public static XmlFormatting formatting;

        public class XmlFormatting {
            public Formatting formatting = Formatting.Indented;
            public int Indentation = 2;
            public char IndentChar = ' ';

            internal void Apply(XmlTextWriter xmlTextWriter) {
                xmlTextWriter.Formatting = this.formatting;
                xmlTextWriter.Indentation = this.Indentation;
                xmlTextWriter.IndentChar = this.IndentChar;
            }
        }

        /// <summary>
        /// Serializes an object to a string containing XML.
        /// </summary>
        /// <param name="dataObject">An object with the [Serializable] attribute.</param>
        /// <returns>A string containing XML representing the input object</returns>
        public static string ToXmlString(object dataObject) {
            try {
                using (MemoryStream memStream = new MemoryStream()) {
                    // UTF-8 without a byte order mark, so the decoded string does not begin with a
                    // BOM character.
                    Encoding encoding = new UTF8Encoding(false);
                    using (XmlTextWriter xmlTextWriter = new XmlTextWriter(memStream, encoding)) {
                        if (formatting != null) {
                            formatting.Apply(xmlTextWriter);
                        }
                        System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(dataObject.GetType());
                        xs.Serialize(xmlTextWriter, dataObject);
                        // Read while the writer is still open; the serializer call finishes the
                        // document, so the bytes are complete.
                        byte[] bytes = ((MemoryStream)xmlTextWriter.BaseStream).ToArray();
                        string xmlString = encoding.GetString(bytes);
                        return xmlString;
                    }
                }
            }
            catch (Exception) {
                throw;
            }
            
        }

        /// <summary>
        /// Deserializes an XML string back to an object of the specified type.
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="xml">The XML string containing the object's data.</param>
        /// <returns>An instance of the object of the provided type.</returns>
        public static T FromXmlString<T>(string xml) {
            using (StringReader stringReader = new StringReader(xml)) {
                System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // A null resolver stops external entities and DTD references from being fetched
                // while reading.
                readerSettings.XmlResolver = null;
                using (XmlReader xmlReader = XmlReader.Create(stringReader, readerSettings)) {
                    T dataObject = (T)xmlSerializer.Deserialize(xmlReader);
                    return dataObject;
                }
            }
        }

        public static void SaveState(object dataObject, string fileName) {
            string xmlString = XmlSerializer.ToXmlString(dataObject);
            try {
                // Replaces any existing file in full, and nothing is written if serializing fails
                // first.
                File.WriteAllText(fileName, xmlString);
            }
            catch (Exception) {
                throw;
            }
        }
        
        /// <summary>
        /// Deserializes an XML string from a file back to an object of the specified type.
        /// </summary>
        /// <typeparam name="T">The type of the object.</typeparam>
        /// <param name="fileName">A filesystem path to a file containing the xml data.</param>
        /// <returns>An instance of the object of the provided type.</returns>
        public static T LoadState<T>(string fileName) {
            if (File.Exists(fileName)) {
                try {
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open)) {
                        System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                        XmlReaderSettings readerSettings = new XmlReaderSettings();
                        readerSettings.XmlResolver = null;
                        using (XmlReader xmlReader = XmlReader.Create(fileStream, readerSettings)) {
                            T dataObject = (T)xmlSerializer.Deserialize(xmlReader);
                            return dataObject;
                        }
                    }
                }
                catch (Exception) {
                    throw;
                }
            } else {
                // A missing file is reported as an ArgumentException, not FileNotFoundException.
                throw new ArgumentException("File not found: " + fileName);
            }
        }
    }
}
