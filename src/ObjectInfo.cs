/*
 * Describes one on-screen object for upload: its rectangle, type, id and inner content size go to
 * JSON under short keys, while hasImage stays local because it is marked JsonIgnore.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using JalvavanUnity;

namespace RaldaVo
{
	[Serializable]
	public class ObjectInfo 
	{
		[JsonProperty(PropertyName = "r")]
		public UHRect rect {
			get;
			set;
		}

		[JsonProperty(PropertyName = "t")]
		public string objectType {
			get;
			set;
		}

		[JsonProperty(PropertyName = "i")]
		public string objectId {
			get;
			set;
		}

		[JsonProperty(PropertyName = "c")]
		public Size innerContentSize {
			get;
			set;
		}

		[JsonIgnore]
		public bool hasImage = false;

		/// <summary>
		/// Parameterless constructor that Json.NET uses when it rebuilds an instance from JSON.
		/// </summary>
		public ObjectInfo()  { }

		public ObjectInfo(UnityEngine.GameObject o, string sceneName = "") 
		{
		}

		public void init()
		{
		}
	}
}
