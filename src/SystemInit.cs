/*
 * Sets up the main scene. Awake attaches UFrame to the main camera, or to this object if there is
 * none. Start resets DrawHouseUnit.unique, sets a 1920×1080 reference resolution, hides tips and
 * swaps the login window for three main windows. It then builds a series of manager objects
 * without keeping them and loads all data last. SetRect lines up a title element against the tool
 * panel.
 */
using Alchemy;
using UnityEngine;
using UnityEngine.UI;

public class SystemInit : MonoBehaviour
{
	private string path = "UIRoot/Canvas/";

	private RectTransform UIMain_bg;

	private RectTransform UIComm_GongJu;

	private RectTransform UITitle_bg_m_floor;

	private void Awake()
	{
		// Falls back to this object so UFrame is attached even with no main camera.
		if (Camera.main != null)
		{
			Camera.main.gameObject.AddComponent<UFrame>();
		}
		else
		{
			base.gameObject.AddComponent<UFrame>();
		}
	}

	private void Start()
	{
		DrawHouseUnit.unique.Clear();
		Singleton<UIManager>.Instance.GetUIcanvas().gameObject.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
		CommonUtils.SetTips(false, string.Empty, false);
		CommInter.OnCloseWindow(PanelName.UILogin, true);
		CommInter.OnOpenWindow(PanelName.UIMain, null, true);
		CommInter.OnOpenWindow(PanelName.UIComm, null, true);
		CommInter.OnOpenWindow(PanelName.UITitle, null, true);
		new ClosetDrag();
		new ClosetScale();
		new FrameDoorCreator();
		new WaterTankCreator();
		new SelectionMgr();
		new ClosetHandleMgr();
		new UI_OpenDoor();
		new UI_OpenDrawer();
		new ClosetOpenDoor();
		new ClosetOpenDrawer();
		new BoundsLine();
		new PillarScale();
		new ClosetDoorMgr();
		new ClosetAttrMgr();
		new ClosetDrawerAttr();
		new Message_Deal();
		Singleton<LoadDataManager>.Instance.LoadAllData();
	}

	/// <summary>
	/// Reads the root rect before yielding and does the layout one frame later. Example: root 1920
	/// wide, UIMain_bg 300, tool at x 200 and 100 wide. Then GongJu is 1620 wide, currX = 810 − 200
	/// − 50 = 560, m_floorX = 860, and the title x = −(960 − 860) + 3.3 = −96.7.
	/// </summary>
	private System.Collections.IEnumerator SetRect()
	{
		RectTransform rectTransform = UIMain_bg.parent.GetComponent<RectTransform>();
		Rect UIRoot = rectTransform.rect;
		yield return null;
		UIComm_GongJu.offsetMin = new Vector2(UIMain_bg.sizeDelta.x, UIComm_GongJu.offsetMin.y);
		float UIComm_GongJu_width = UIRoot.width - UIMain_bg.sizeDelta.x;
		RectTransform toolRectTran = UIComm_GongJu.transform.Find("tool").GetComponent<RectTransform>();
		float toolX = Mathf.Abs(toolRectTran.anchoredPosition3D.x);
		float currX = UIComm_GongJu_width / 2f - toolX - toolRectTran.sizeDelta.x / 2f;
		float m_floorX = currX + UIMain_bg.sizeDelta.x;
		UITitle_bg_m_floor.anchoredPosition = new Vector2(0f - (UIRoot.width / 2f - m_floorX) + 3.3f, UITitle_bg_m_floor.anchoredPosition.y);
		script.common.SystemEvt.StopCorouttineAction(SetRect());
	}
}
