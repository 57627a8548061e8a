/*
 * Serializes the controller's sceneEnity objects to a JSON file when StartWriteFile is called,
 * which the controller does on the C key. WriteSceneCom fills the shared builder with the opening
 * brace and the sceneCom array, StartWriteFile adds the closing brace, and WriterFile replaces any
 * file at the path. Each object records name, position, local scale and rotation.
 */
using Util;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class OutPointManager : MonoBehaviour {

	static OutPointManager instance;
	[Tooltip ("导出文件名字")]
	public string jsonName;
	[Tooltip ("导出文件夹")]
	public string jsonPath = "E:/Work/ShootOut3D/Shootout/ShootLaya/bin/res/LevelCfg/";

	/// <summary>
	/// Emptied at the start of each export, so each file holds one object.
	/// </summary>
	public StringBuilder SB = new StringBuilder ();

	void Awake () {
		if (instance == null) {
			instance = this;
		}
	}

	public static OutPointManager GetInstance () {
		return instance;
	}

	public void StartWriteFile () {
		SB.Clear ();
		WriteSceneCom ();
		SB.Append ("}");

		// Plain concatenation, so jsonPath must end with a separator.
		string path = jsonPath + jsonName + ".json";
		WriterFile (path , SB.ToString () );
	}


	void WriteSceneCom () {
		SB.Append ("{\"sceneCom\":[");

		GameObject[] objs = GameController.GetInstance ().sceneEnity;

		for (int i = 0; i < objs.Length; i++) {
			GameObject go = objs[i];

			// One entry reads like {"name":"A","pos":[-1,2,3],"scale":[1,1,1],"rotation":[...]}.
			SB.Append ("{\"name\":\"" + go.name + "\",");
			SB.Append ("\"pos\":");
			outVector3 (SB , go.transform.position);
			SB.Append (",");

			SB.Append ("\"scale\":");
			outVector3ForScale (SB , go.transform.localScale);
			SB.Append (",");

			SB.Append ("\"rotation\":");
			outQuaternion (SB , go.transform.rotation);
			
			// The last entry closes without a comma; an empty array yields {"sceneCom":[]}.
			if (i + 1 == objs.Length) {
				SB.Append ("}");
			}
			else {
				SB.Append ("},");
			}
		}
		SB.Append ("]");
	}

	public static void WriterFile (string path, string info) {
		// 判断指定文件是否存在，存在就删除  
		if (File.Exists (path)) {
			File.Delete (path);
		}

		// 以流的形式写入文件中  
		FileStream t_FileStream = File.Create (path);
		if (t_FileStream != null) {
			// 设置字符为utf-8编码  
			StreamWriter t_StreamWriter = new StreamWriter (t_FileStream);
			if (t_StreamWriter != null) {
				// 写入  
				t_StreamWriter.Write (info);
				t_StreamWriter.Flush ();
			}
			// 释放  
			t_FileStream.Flush ();
			t_StreamWriter.Close ();
			t_FileStream.Close ();
		}
	}

	static void outVector3 (StringBuilder SB , Vector3 p) {
		SB.Append ("[");
		// X is negated, mirroring positions across the YZ plane; invariant culture keeps a dot as
		// the decimal separator in any locale.
		SB.Append ((-p.x).ToString (CultureInfo.InvariantCulture));
		SB.Append (",");
		SB.Append (p.y.ToString (CultureInfo.InvariantCulture));
		SB.Append (",");
		SB.Append (p.z.ToString (CultureInfo.InvariantCulture));
		SB.Append ("]");
  }

	static void outVector3ForScale (StringBuilder SB , Vector3 p) {
		SB.Append ("[");
		// Scale is written unmirrored.
		SB.Append (p.x.ToString (CultureInfo.InvariantCulture));
		SB.Append (",");
		SB.Append (p.y.ToString (CultureInfo.InvariantCulture));
		SB.Append (",");
		SB.Append (p.z.ToString (CultureInfo.InvariantCulture));
		SB.Append ("]");
  }

	static void outQuaternion (StringBuilder SB , Quaternion q) {
		SB.Append ("[");
		// Negating x and w is the same rotation as negating y and z, the mirror across the YZ
		// plane, matching the negated position x.
		SB.Append ((-q.x).ToString (CultureInfo.InvariantCulture));
		SB.Append (",");
		SB.Append (q.y.ToString (CultureInfo.InvariantCulture));
		SB.Append (",");
		SB.Append (q.z.ToString (CultureInfo.InvariantCulture));
		SB.Append (",");
		SB.Append ((-q.w).ToString (CultureInfo.InvariantCulture));
		SB.Append ("]");
  }
}
