/*
 * Holds a pattern's size and a list of placed objects, each with a type name, position, rotation
 * and scale. LitJson converts this data to and from JSON text. ToJson writes the JSON to a file.
 * FromJson builds a new GameObject with a fresh PatternSource from a TextAsset in the same layout.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class PatternSource : MonoBehaviour {

	[System.Serializable]
	public class ObjectInfo
	{
		public string type;
		public Vector3 position;
		public Quaternion rotation;
		/// <summary>
		/// Defaults to unit scale, so an entry that never sets a scale keeps the object's normal
		/// size.
		/// </summary>
		public Vector3 localScale = Vector3.one;
	}

	[HideInInspector]
	public float size;
	
	[HideInInspector]
	public List<ObjectInfo> objectInfoList = new List<ObjectInfo>();

	public void ToJson(string fileName)
	{
		LitJson.JsonData res = new LitJson.JsonData();
		res["size"] = size;

		LitJson.JsonData a = new LitJson.JsonData();
		foreach (ObjectInfo info in objectInfoList)
		{
			LitJson.JsonData item = new LitJson.JsonData();
			
			item["type"] = info.type;
			// Each object is flattened to short keys: p for position, r for the four quaternion
			// components and s for scale. FromJson reads back the same keys.
			item["px"] = info.position.x;
			item["py"] = info.position.y;
			item["pz"] = info.position.z;
			item["rx"] = info.rotation.x;
			item["ry"] = info.rotation.y;
			item["rz"] = info.rotation.z;
			item["rw"] = info.rotation.w;
			item["sx"] = info.localScale.x;
			item["sy"] = info.localScale.y;
			item["sz"] = info.localScale.z;
			
			a.Add(item);
		}
		res["info"] = a;
		Debug.Log("ToJson finished");
		var sw = new StreamWriter(fileName);
		sw.Write(res.ToJson());
		sw.Close();
	}
	
	public static GameObject FromJson(TextAsset ta)
	{
		string str = ta.text;
		
		var go = new GameObject();
		var ps = go.AddComponent<PatternSource>();
		
		LitJson.JsonData res = LitJson.JsonMapper.ToObject(str);
		// Each number is passed through its string form, so float.Parse accepts it whether LitJson
		// stored it as an integer or a floating value.
		ps.size = float.Parse(res["size"].ToString());
		LitJson.JsonData a = res["info"];
		for (int i = 0; i < a.Count; i++)
		{
			LitJson.JsonData item = a[i];
			
			var info = new ObjectInfo();
			info.type = (string)item["type"];
			info.position = new Vector3(float.Parse(item["px"].ToString()), float.Parse(item["py"].ToString()), float.Parse(item["pz"].ToString()));
			info.rotation = new Quaternion(float.Parse(item["rx"].ToString()), float.Parse(item["ry"].ToString()), float.Parse(item["rz"].ToString()), float.Parse(item["rw"].ToString()));
			info.localScale = new Vector3(float.Parse(item["sx"].ToString()), float.Parse(item["sy"].ToString()), float.Parse(item["sz"].ToString()));
			ps.objectInfoList.Add(info);
		}
		return go;
	}
}
