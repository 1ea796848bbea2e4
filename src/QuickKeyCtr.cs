/*
 * Polls the keyboard for editing shortcuts. Delete removes the selected edge, notifies DelMgr
 * subscribers, then deletes the object held in MBaseEvent.Instane.CubeObj. C, G, R and Ctrl+C
 * become model tool commands sent through OverrideModelToolPlaneController.SelectType. KeyDel has
 * to run every frame, since GetKeyDown and GetKeyUp report a key only in the frame it changes.
 */
using UnityEngine;
using script.common;

public class QuickKeyCtr 
{
#region 删除快捷键
	public static System.Action DelMgr;

    public static void KeyDel()
    {
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            EdgeUnit.DeleteEdge(EdgeUnit.selectedEdge);
            if (DelMgr != null)
                DelMgr();
            DelKey();
        }
        else
        {
            // Tool keys are read only while SelectType has a handler, and the first matching
            // branch wins; C with either Ctrl key held skips the replace branch and yields Copy
            // when C is released, not when it is pressed.
            if (script.OverrideModelToolPlaneController.SelectType != null)
            {
                script.OverrideModelToolPlaneController.ToolSelect selectType = script.OverrideModelToolPlaneController.ToolSelect.None;
                //复制替换				
                if (kDown(KeyCode.C) && !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl))
                {
                    selectType = script.OverrideModelToolPlaneController.ToolSelect.TiHuanModel;
                }
                else if (kDown(KeyCode.G))//翻转
                {
                    selectType = script.OverrideModelToolPlaneController.ToolSelect.FanZhuan;
                }
                else if (kDown(KeyCode.R))//旋转
                {
                    selectType = script.OverrideModelToolPlaneController.ToolSelect.XuanZhuan;
                }
                else if(kDown(KeyCode.Delete))//删除
                {
                    selectType = script.OverrideModelToolPlaneController.ToolSelect.Del;
                }
                else if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))//复制
                {
                    if (Input.GetKeyUp(KeyCode.C))
                    {
                        selectType = script.OverrideModelToolPlaneController.ToolSelect.Copy;
                    }
                }


                //派发消息
                if (selectType != script.OverrideModelToolPlaneController.ToolSelect.None)
                {
                    // The tool goes out by its enum name, and this expects
                    // ModelSelect.lastEelecObj to be set and to carry a ModelInfo whose json has
                    // category_id.
                    if (EnumList.mType != EnumList.ViewType.TwoD && EnumList.mType != EnumList.ViewType.Top)
                    {
                        script.OverrideModelToolPlaneController.SelectType(selectType.ToString(), ModelSelect.lastEelecObj.GetComponent<ModelInfo>().info.json["category_id"].ToString());
                    }
                }

            }
        }
    }
	static void DelKey()
	{
		// An object whose name contains cube is left alone; floor0 destroys the root object
		// floor0(Clone) if it exists and clears the scene either way; any other name is handled as
		// a cabinet box.
		if(MBaseEvent.Instane.CubeObj)
		{
			if (MBaseEvent.Instane.CubeObj.name.Contains("cube"))
			{

			}
			else if(MBaseEvent.Instane.CubeObj.name == "floor0")
			{
				GameObject FlordObj = GameObject.Find("/floor0(Clone)");
				if(FlordObj)
					Object.Destroy(FlordObj);
				CommonUtils.CleanScene();
			}
			else
			{
				Factroy.CreateInstance<JieGouAddHole>("RomeListElm", null);
				BoxData data = Alchemy.ClosetTools.GetData(MBaseEvent.Instane.CubeObj);
				
				if(data.type == BoxType.Frame)
				{
					// GetComponentsInChildren also returns the frame's own transform; each
					// ClosetFloor, ClosetCeil, KitchenBox or KitchenCeil part has its CabinetData
					// entry removed by name, ahead of the frame's own entry.
					Transform[] objs = MBaseEvent.Instane.CubeObj.GetComponentsInChildren<Transform>();
					foreach(Transform item in objs)
					{
						data = Alchemy.ClosetTools.GetData(item.gameObject);
						if(data.type == BoxType.ClosetFloor 
						   ||data.type == BoxType.ClosetCeil 
						   ||data.type == BoxType.KitchenBox 
						   ||data.type == BoxType.KitchenCeil)
						{
							CabinetData.RemoveValue(item.name);
						}
					}
				}
                CabinetData.RemoveValue(MBaseEvent.Instane.CubeObj.name);
                Object.Destroy(MBaseEvent.Instane.CubeObj);

                ModelSelect.UnSelect();
            
			}
		}

	}
#endregion

    private static bool kDown(KeyCode type) {
        if (Input.GetKeyDown(type))
        {
            return true;
        }
        return false;
    }
	public bool KeyDown(KeyCode type)
	{
		if(Input.GetKeyDown(type))
		{
			return true;
		}
		return false;
	}
}
