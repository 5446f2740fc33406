// Bridge from the SDK's JalvavanJson.Newtonsoft.Json namespace to the real Newtonsoft.Json package:
// the SDK's attribute classes, and a JsonConvert that hands on to Newtonsoft's with a contract
// resolver honouring them.
using System;
using System.Reflection;
using Newtonsoft.Json.Serialization;

namespace JalvavanJson.Newtonsoft.Json
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class JsonPropertyAttribute : Attribute
	{
		public string PropertyName { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class JsonIgnoreAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class JsonObjectAttribute : Attribute
	{
	}

	public static class JsonConvert
	{
		static readonly global::Newtonsoft.Json.JsonSerializerSettings settings = new global::Newtonsoft.Json.JsonSerializerSettings { ContractResolver = new BridgeContractResolver() };

		public static string SerializeObject(object value)
		{
			return global::Newtonsoft.Json.JsonConvert.SerializeObject(value, settings);
		}

		public static T DeserializeObject<T>(string value)
		{
			return global::Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value, settings);
		}

		class BridgeContractResolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, global::Newtonsoft.Json.MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				JsonPropertyAttribute named = member.GetCustomAttribute<JsonPropertyAttribute>();
				if (named != null && named.PropertyName != null) property.PropertyName = named.PropertyName;
				if (member.GetCustomAttribute<JsonIgnoreAttribute>() != null) property.Ignored = true;
				return property;
			}
		}
	}
}
