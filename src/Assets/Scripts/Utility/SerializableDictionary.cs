/*
 * Keeps a Dictionary's contents storable by two serializers. For Unity, OnBeforeSerialize copies
 * the entries into the keys and values lists that the engine saves, and OnAfterDeserialize
 * rebuilds the dictionary from them. For XmlSerializer, WriteXml and ReadXml produce and consume
 * item elements, each holding a key element and a value element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

namespace Assets.Scripts.Utility
{
    /// <summary>
    /// A Dictionary that both the engine and XmlSerializer can store. The engine keeps it as two
    /// parallel lists; XML keeps it as item elements, each with a key and a value element.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver, IXmlSerializable
    {
        [SerializeField]
        private List<TKey> keys = new List<TKey>();

        [SerializeField]
        private List<TValue> values = new List<TValue>();

        public SerializableDictionary()
        {
        }

        #region ISerializationCallbackReceiver

        public void OnBeforeSerialize()
        {
            // Clearing first keeps the lists an exact copy. The pairs stay aligned by index
            // because both lists are filled in the same enumeration.
            keys.Clear();
            values.Clear();
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                keys.Add(pair.Key);
                values.Add(pair.Value);
            }
        }

        public void OnAfterDeserialize()
        {
            Clear();
            // Extra keys or values without a partner are dropped.
            int count = Math.Min(keys.Count, values.Count);
            for (int i = 0; i < count; i++)
            {
                // Using the indexer rather than Add means a repeated key keeps its last value
                // instead of throwing.
                this[keys[i]] = values[i];
            }
        }

        #endregion

        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            Clear();
            // XmlSerializer has already positioned the reader on the wrapper element for this
            // dictionary. A self-closing wrapper is read past and leaves the dictionary empty.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();
            if (wasEmpty)
            {
                return;
            }

            reader.MoveToContent();
            // Each pass consumes one item with its key and value in that order. The loop stops at
            // the wrapper's end tag, which the final ReadEndElement consumes so the caller resumes
            // after it.
            while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
            {
                reader.ReadStartElement("item");
                reader.MoveToContent();

                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.MoveToContent();

                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.MoveToContent();

                this[key] = value;

                reader.ReadEndElement();
                reader.MoveToContent();
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// No wrapper element is written here: the serializer writes it around this output,
        /// matching what ReadXml expects to find.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
