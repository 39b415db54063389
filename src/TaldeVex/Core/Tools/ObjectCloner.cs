/*
 * Copies objects either deeply, through a BinaryFormatter round trip in memory that needs a
 * serializable object graph, or shallowly, by setting each public settable target property from
 * the same-named source property.
 */
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
namespace TaldeVex.Core.Tools
{
	public class ObjectCloner
	{
		public static T DeepClone<T> (T serializableObject)
		{
			using (var memoryStream = new MemoryStream ()) {

				var binaryFormatter = new BinaryFormatter ();

				binaryFormatter.Serialize (memoryStream, serializableObject);

				// Rewinds the stream so Deserialize reads from the start of what was just written.
				memoryStream.Position = 0;

				return (T)binaryFormatter.Deserialize (memoryStream);
			}
		}

		public static void CopyTo (object S, object T)
		{
			foreach (var pS in S.GetType().GetProperties ()) {
				foreach (var pT in T.GetType().GetProperties ()) {
					if (pT.Name != pS.Name || pT.GetSetMethod () == null)
						continue;
					pT.GetSetMethod ().Invoke (T, new object[]{ pS.GetGetMethod ().Invoke (S, null) });
				}
			}
		}
	}
}
