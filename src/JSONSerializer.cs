/*
 * Converts the game's models to and from JSON with Json.NET, using a contract resolver that picks
 * fields the way Unity's serializer does. Clone runs an object through Serialize and Deserialize,
 * so only those fields survive the copy. Reference loops are skipped when writing, and unknown
 * JSON members are ignored when reading.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Nyanko
{
	/// <summary>
	/// JSON text of the game's models, as Unity serializes them: public fields and [SerializeField]
	/// fields, no properties.
	/// </summary>
	public static class JSONSerializer
	{
		private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldContractResolver(),
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			MissingMemberHandling = MissingMemberHandling.Ignore,
		};

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj, s_Settings);
		}

		public static T Deserialize<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, s_Settings);
		}

		public static object Deserialize(string json, Type type)
		{
			return JsonConvert.DeserializeObject(json, type, s_Settings);
		}

		/// <summary>
		/// A deep copy through the JSON text.
		/// </summary>
		public static T Clone<T>(this object source)
		{
			if (source == null)
			{
				// A null source gives default(T) without touching the serializer.
				return default(T);
			}
			return Deserialize<T>(Serialize(source));
		}

		private class FieldContractResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				// Walks up the base types with DeclaredOnly, so private fields declared in base
				// classes are found too and no field is listed twice.
				for (Type type = objectType; type != null && type != typeof(object); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Skips [NonSerialized] fields, and non-public fields that lack
						// [SerializeField].
						if (field.IsNotSerialized || (!field.IsPublic && !Attribute.IsDefined(field, typeof(SerializeField))))
						{
							continue;
						}
						members.Add(field);
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				// Forced readable and writable, so private fields are both written out and read
				// back.
				property.Readable = true;
				property.Writable = true;
				return property;
			}
		}
	}
}
