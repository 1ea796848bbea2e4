/*
 * Moves a model's parts between a layer named "Tihuan_material" and layer 12.
 * ChildObjMaterialController puts the model on the named layer and turns off its box collider,
 * except for info type "24". It gives each mesh-rendering descendant a MeshCollider and a
 * MouseEnter. BackSelectObjLayer works on MBaseEvent.Instane.CubeObj: it moves the parts to layer
 * 12, re-enables box colliders and destroys the MeshColliders. Plane is a shared reference that
 * Delete_Plane destroys.
 */
using UnityEngine;

public class MaterialTiHuanController
{
	public enum EditorStyle
	{
		None,
		Free,
		Plan
	}

	public static EditorStyle styleModel;

	public static GameObject plane = null;

	public static void Delete_Plane()
	{
		UnityEngine.Object.Destroy(plane);
	}

	public static void BackSelectObjLayer()
	{
		MBaseEvent.Instane.CubeObj.layer = 12;
		SetLayer(MBaseEvent.Instane.CubeObj);
	}

	/// <summary>
	/// Walks the whole subtree, skipping children named "rotation" or "up" and everything below
	/// them.
	/// </summary>
	private static void SetLayer(GameObject obj)
	{
		if ((bool)obj.GetComponent<BoxCollider>())
		{
			obj.GetComponent<BoxCollider>().enabled = true;
		}
		if (obj.transform.childCount != 0)
		{
			int childCount = obj.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				GameObject gameObject = obj.transform.GetChild(i).gameObject;
				if (gameObject.name != "rotation" && gameObject.name != "up")
				{
					gameObject.layer = 12;
					UnityEngine.Object.Destroy(gameObject.GetComponent<MeshCollider>());
					SetLayer(gameObject);
				}
			}
		}
	}

	public static void ChildObjMaterialController(GameObject obj)
	{
		if (obj.transform.GetComponent<ModelInfo>().info.type != "24")
		{
			obj.GetComponent<BoxCollider>().enabled = false;
		}
		obj.layer = LayerMask.NameToLayer("Tihuan_material");
		// The id is parsed from the model's JSON, so a missing or non-numeric "id" throws before
		// any child is touched.
		int modelID = int.Parse(obj.GetComponent<ModelInfo>().info.json["id"].ToString());
		FindChildren(obj, modelID);
	}

	private static void FindChildren(GameObject obj, int modelID)
	{
		int childCount = obj.transform.childCount;
		if (childCount <= 0)
		{
			return;
		}
		for (int i = 0; i < childCount; i++)
		{
			GameObject gameObject = obj.transform.GetChild(i).gameObject;
			// Children named "Cube", "Plane", "rotation" or "up" are skipped along with their
			// subtrees.
			if (!(gameObject.name == "Cube") && !(gameObject.name == "Plane") && !(gameObject.name == "rotation") && !(gameObject.name == "up"))
			{
				gameObject.layer = LayerMask.NameToLayer("Tihuan_material");
				// Recursion stops at the first object with a MeshRenderer, so that object's own
				// children are not visited.
				if ((bool)gameObject.GetComponent<MeshRenderer>())
				{
					gameObject.AddComponent<MeshCollider>();
					if (!gameObject.GetComponent<MouseEnter>())
					{
						gameObject.AddComponent<MouseEnter>();
					}
					gameObject.layer = LayerMask.NameToLayer("Tihuan_material");
				}
				else
				{
					FindChildren(gameObject, modelID);
				}
			}
		}
	}
}
