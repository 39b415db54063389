/*
 * Turns objects into XML strings and back with XmlSerializer, logging the start of each call and
 * its elapsed whole milliseconds at debug level. Marshal serializes by the object's runtime type
 * into memory and decodes the bytes as UTF-8. Unmarshal re-encodes the string as UTF-8 and reads
 * it through an XmlReader into the requested type. A static constructor fills a static
 * XmlDeserializationEvents value with handlers that log unknown attributes, elements and nodes,
 * and unreferenced objects, as errors.
 */
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace TaldeVex.Core.Tools
{
	public class ObjectMarshaller
	{
		private static XmlDeserializationEvents xmlDeserializationEvents;

		class EventHandler
		{
			public void UnknownAttributeHandler (object sender, XmlAttributeEventArgs e)
			{
				CoreLogger.LogError ("ObjectMarshaller", "UnknownAttributeHandler [" + e + "]");
			}

			public void UnknownElementHandler (object sender, XmlElementEventArgs e)
			{
				CoreLogger.LogError ("ObjectMarshaller", "UnknownElementHandler [" + e + "]");
			}

			public void UnknownNodeHandler (object sender, XmlNodeEventArgs e)
			{
				CoreLogger.LogError ("ObjectMarshaller", "UnknownNodeHandler [" + e + "]");
			}

			public void UnreferencedObjectHandler (object sender, UnreferencedObjectEventArgs e)
			{
				CoreLogger.LogError ("ObjectMarshaller", "UnreferencedObjectHandler [" + e + "]");
			}
		}

		/// <summary>
		/// Delegate.Combine appends each handler to whatever the field already holds. The fields
		/// start null, so each ends up holding only its new handler.
		/// </summary>
		static ObjectMarshaller ()
		{
			var handle = new EventHandler ();
			xmlDeserializationEvents.OnUnknownAttribute = (XmlAttributeEventHandler)Delegate.Combine (xmlDeserializationEvents.OnUnknownAttribute, new XmlAttributeEventHandler (handle.UnknownAttributeHandler));
			xmlDeserializationEvents.OnUnknownElement = (XmlElementEventHandler)Delegate.Combine (xmlDeserializationEvents.OnUnknownElement, new XmlElementEventHandler (handle.UnknownElementHandler));
			xmlDeserializationEvents.OnUnknownNode = (XmlNodeEventHandler)Delegate.Combine (xmlDeserializationEvents.OnUnknownNode, new XmlNodeEventHandler (handle.UnknownNodeHandler));
			xmlDeserializationEvents.OnUnreferencedObject = (UnreferencedObjectEventHandler)Delegate.Combine (xmlDeserializationEvents.OnUnreferencedObject, new UnreferencedObjectEventHandler (handle.UnreferencedObjectHandler));
		}

		public static string Marshal (object objectToMarshal)
		{
			CoreLogger.LogDebug ("ObjectMarshaller", "Marshalling object [" + objectToMarshal.GetType () + "] start");
			DateTime startTime = DateTime.Now;
			MemoryStream memoryStream = new MemoryStream ();
			// Uses the runtime type, so a derived object is written with its own members. A null
			// argument fails at the first GetType call in the log line.
			XmlSerializer xmlSerializer = new XmlSerializer (objectToMarshal.GetType ());

			xmlSerializer.Serialize (memoryStream, objectToMarshal);

			string xmlString = Encoding.UTF8.GetString (memoryStream.ToArray ());

			DateTime endTime = DateTime.Now;
			CoreLogger.LogDebug ("ObjectMarshaller", "Marshalling object [" + objectToMarshal.GetType () + "] done in " + (long)(endTime - startTime).TotalMilliseconds + "ms");

			return xmlString;
		}

		public static System.Object Unmarshal (Type typeToUnmarshal, string xmlString)
		{
			// The whole XML text is written to the debug log.
			CoreLogger.LogDebug ("ObjectMarshaller", "Unmarshalling object [" + typeToUnmarshal + "] start [data=" + xmlString + "]");
			DateTime startTime = DateTime.Now;

			byte[] encodedString = Encoding.UTF8.GetBytes (xmlString);

			// Put the byte array into a stream
			MemoryStream memoryStream = new MemoryStream (encodedString);

			// The caller must pass the type the XML was written for and cast the returned object
			// to it.
			XmlSerializer xmlSerializer = new XmlSerializer (typeToUnmarshal);
			
			XmlReader reader = XmlReader.Create (memoryStream);
			
			// Use the Deserialize method to deserialize the stream to the object
			Object objectToReturn = xmlSerializer.Deserialize (reader);
			
			DateTime endTime = DateTime.Now;
			CoreLogger.LogDebug ("ObjectMarshaller", "Unmarshalling object [" + typeToUnmarshal + "] done in " + (long)(endTime - startTime).TotalMilliseconds + "ms");

			return objectToReturn;
		}
	}
}
