using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 材料物品脚本
/// </summary>
public class UIMaterialItem : MonoBehaviour
{
	public RawImage img;	//材料物品图片

	public Text nameLab;	//物品名称
                           
	public string id;		//物品ID
}
