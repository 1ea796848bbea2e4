using System.Linq;
using LitJson;
using script.common;
using script.loginRegister;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;

public class SaveRenderTests
{
    const string X = "UIRoot/Canvas/UIComm/xuanran/", S = "UIRoot/Canvas/UISave/", R = "UIRoot/Canvas/UIRender/";

    // A fresh start with a drawn room and no order.
    static string DrawnRoom()
    {
        string user = Harness.EnterMain();
        Harness.Draw((700, 300), (1100, 300), (1100, 700), (700, 700), (700, 300));
        return user;
    }

    // Opens the saved design in the list's only cell (the welcome list, my designs).
    static void Open(string list, string cell = "")
    {
        Harness.Run("click " + list + "/" + GameObject.Find(list).GetComponentsInChildren<UIWarpContentItem>().Single().name + cell, "wait", "frames 10");
    }

    // The render entry on an unsaved design asks to save first (保存场景): UISave, the names typed in turn, 确定.
    internal static void SaveFromRender(params string[] names)
    {
        Harness.Run("click " + X + "xuanran_Btn/Image", "frames 5", "click " + X + "xuanranPanel/RenderEffectTexture",
            "click UIRoot/Canvas/UICommonTips/m_bg/btn1", "wait", "frames 5");
        foreach (var name in names) Harness.Run("set " + S + "bg/jibenPanel/InputField " + name);
        Harness.Run("click " + S + "sureBtn", "wait", "frames 80");
    }

    static JsonData Order(int id)
    {
        var www = new WWW(IUrl.backHuxingOrderDeatail + LoginSucces.tokens + "&oid=" + id);
        while (!www.isDone) EngineHost.Frame(); // also after a quit, which stops the Player's frames
        return JsonMapper.ToObject(www.text)["data"];
    }

    [Fact]
    public void SavedDesignComesBackWithItsWallsAndGood()
    {
        if (Harness.Elsewhere()) return;
        DrawnRoom();
        var at = DrawHouseUnit.unique.Center();
        // a good no other test places: Model.Get's cache outlives each test's objects
        SystemEvt.StartCoroutineAction(Model.DownGood(new GoodData { goodID = "1004", position = at, scale = Vector3.one }));
        Harness.Run("wait", "frames 5");
        SaveFromRender("Ann", "Bob flat");
        int id = LoginSucces.orderID;
        Assert.NotEqual(0, id);
        Assert.Null(GameObject.Find("TopCamera"));
        var order = Order(id);
        Assert.Equal("Bob flat", order["name"].ToString());
        Assert.Equal(1, order["order_design"].Count); // the cabinet design is filed under the new order

        // the auto-save timer's next tick saves the moved good
        var good = DownAssetController.Model.transform.GetChild(0);
        good.position = at + Vector3.right;
        OrderMgr._time.Interval = 100;
        System.Threading.Thread.Sleep(300);
        OrderMgr._time.Interval = 60000;
        Harness.Run("frames 2", "wait");
        Assert.Equal(good.position.x.ToString(), JsonMapper.ToObject(Order(id)["goods_info"][0]["goods_detail"].ToString())[0]["px"].ToString());

        Harness.Run("click UIRoot/Canvas/UIMain/Togg1Obj/Togg1/Toggle1", "wait");
        Open("UIRoot/Canvas/UIMain/panelTrans/panel_1/wrapContent");
        Assert.True(good == null); // made anew
        Assert.Equal(4, DrawHouseUnit.unique.allEdges.Count);
        good = DownAssetController.Model.transform.GetChild(0);
        Assert.EndsWith("&1004", good.name);
        Assert.Equal(at.x + 1, good.position.x, 3);
        Assert.Equal(at.z, good.position.z, 3);
    }

    [Fact]
    public void AWardrobeSavedWithTheDesignComesBackWhenItIsOpenedAndIsSavedAgain()
    {
        if (Harness.Elsewhere()) return;
        string user = DrawnRoom();
        const string P = "UIRoot/Canvas/UIYiGUI/";
        Harness.Run("click UIRoot/Canvas/UIComm/yiguiBtn", "wait", "frames 40", "mouse 920 500", "down 0", "click " + P + "m_wrapCotent/7002", "wait",
            "mouse 1100 500", "frames 3", "up 0", "wait", "frames 3", "click " + P + "closeBtn", "frames 5");
        var cabinet = CabinetData.CabinetObjsDic.Values.Single().thisObj;
        Vector3 at = cabinet.transform.position, forward = cabinet.transform.forward;
        SaveFromRender("Ann flat");
        Assert.Empty(EngineHost.Exceptions);
        Harness.Anew(GetType(), nameof(TheWardrobeReopened), user, cabinet.name, new[] { at.x, at.y, at.z, forward.x, forward.y, forward.z });
    }

    // A new run: the design opened from the welcome list, its wardrobe's drawer opened, the design saved again by a quit.
    public void TheWardrobeReopened(string user, string name, float[] was)
    {
        const string P = "UIRoot/Canvas/UIYiGUI/";
        Harness.EnterMain(user);
        Open("UIRoot/Canvas/UIWelcomePanel/warpContent", "/btn");
        var back = GameObject.Find(name);
        Assert.Equal(new Vector3(was[0], was[1], was[2]), back.transform.position);
        Assert.NotEmpty(back.GetComponentsInChildren<MeshRenderer>());   // its boards, each with the body's material
        // its drawer comes back and opens: the wardrobe picked in its mode, open all
        var drawer = back.transform.Find("chouti_1").GetComponent<MeshRenderer>();
        Vector3 shut = drawer.bounds.center;
        Harness.Run("click UIRoot/Canvas/UIComm/yiguiBtn", "wait", "frames 40");
        CabinetTests.Click(shut);
        Harness.Run("click " + P + "UIYIGUiTools/m_btnOpenDoor", "frames 110", "click " + P + "closeBtn", "frames 5");
        Assert.Equal(0.4f, Vector3.Dot(drawer.bounds.center - shut, new Vector3(was[3], was[4], was[5])), 3);

        // the quit's save keeps the wardrobe in the order
        Harness.Run("key Escape", "frames 2", "click UIRoot/Canvas/UICommonTips/m_bg/btn2", "wait", "frames 5", "click " + S + "sureBtn", "wait", "frames 10");
        var designs = JsonMapper.ToObject(Order(LoginSucces.orderID)["order_design"][0]["json"].ToString());
        Assert.Equal(name, designs[0]["name"].ToString());
        Assert.Equal(10, designs[0]["boards"].Count);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RenderIsUploadedAndListedInTheRestoredDesignsGallery()
    {
        if (Harness.Elsewhere()) return;
        string user = DrawnRoom();
        SaveFromRender("Ann flat");
        Harness.Run("click " + R + "m_lightTogg/Night_4000K", "click " + R + "m_lightTogg/Day_6500K", "frames 2");
        Assert.Equal(EnumList.RenderLightMode.Day_6500K, EnumList._renderLightMode); // switched off by Night_4000K, so turned on again
        // the render camera's handle, dragged in the top view, moves the camera along
        Camera top = RenderSet.renderTopCam;
        Transform cam = RenderCtrl.rendCamera.transform;
        Vector3 p = top.WorldToScreenPoint(cam.position);
        Harness.Run($"mouse {p.x} {p.y}", "down 0", "frames 2", $"mouse {p.x + 60} {p.y}", "frames 2", "up 0", "frames 2");
        Assert.Equal(top.ScreenToWorldPoint(p + new Vector3(60, 0, 0)).x, cam.position.x, 3);
        Harness.Run("click " + R + "m_lightTogg/custom", "frames 2", "click UIRoot/Canvas/UILlighting/m_togg/Toggle0", "click UIRoot/Canvas/UILlighting/m_togg/Toggle1", "frames 2");
        Assert.True(GameObject.Find("UIRoot/Canvas/UILlighting/m_obj/obj1").activeSelf);
        Assert.Null(GameObject.Find("UIRoot/Canvas/UILlighting/m_obj/obj0"));   // the first page hidden by the second
        Harness.Run("click UIRoot/Canvas/UILlighting/m_closeBtn", "frames 2");
        Assert.Null(Harness.Panel("UILlighting"));
        Harness.Run("click " + R + "tabs/m_CameraTogg", "frames 2");
        Assert.True(GameObject.Find(R + "m_CameraObj").activeSelf);   // the tab shown, the render tab off
        Harness.Run("click " + R + "renderType/m_360Togg", "click " + R + "tabs/m_CameraTogg", "frames 2");
        Assert.NotNull(GameObject.Find(R + "m_CameraObj"));   // 360: the camera page without its angle and field of view
        Assert.Null(GameObject.Find(R + "m_CameraObj/angle") ?? GameObject.Find(R + "m_CameraObj/fieldOfView"));
        Harness.Run("click " + R + "tabs/m_xuanranTogg", "click " + R + "renderType/m_topTogg", "click " + R + "renderType/m_norTogg", "click " + R + "tabs/m_CameraTogg", "frames 2");
        Assert.Equal(EnumList.RenderType.Normal, EnumList._renderType);
        Assert.True(GameObject.Find(R + "m_CameraObj/angle/angularInput") && GameObject.Find(R + "m_CameraObj/fieldOfView/fov"));
        var gallery = GameObject.Find(X + "xuanranPanel/scrollRect/gridLayoutContent").transform;
        cam.position += new Vector3(100, 0, 0); // outside every room: nothing rendered, and the next render isn't refused
        Harness.Run("click " + R + "m_renderBtn", "frames 60", "wait", "frames 5");
        Assert.Equal(0, gallery.childCount);
        Assert.False(RenderCtrl.isRendeding);
        cam.position -= new Vector3(100, 0, 0);
        Harness.Run("click " + R + "renderType/m_topTogg", "set " + R + "m_jisuPotoObj/jisu/M1600_1200 true", "click " + R + "m_renderBtn", "frames 60", "wait", "frames 5");
        Assert.Equal(1, gallery.childCount);
        Assert.False(gallery.GetChild(0).Find("waitfor").gameObject.activeSelf); // uploaded
        Assert.Equal(1600, gallery.GetChild(0).GetComponent<RawImage>().texture.width);
        Assert.False(RenderCtrl.isRendeding);

        Harness.EnterMain(user); // a new run opens the design from the welcome list
        Open("UIRoot/Canvas/UIWelcomePanel/warpContent", "/btn");
        CommonUtils.LoadProgressbar(1004, "1004");   // a good still downloading, without model info: each light search passes over it
        Harness.Run("click " + X + "xuanran_Btn/Image", "wait", "frames 5");
        gallery = GameObject.Find(X + "xuanranPanel/scrollRect/gridLayoutContent").transform;
        Assert.Equal(1, gallery.childCount);
        Harness.Run("click " + X + "xuanranPanel/RenderEffectTexture", "frames 5", "click " + R + "m_jisuPotoTogg/poto", "set " + R + "m_jisuPotoObj/poto/M400_300 true", "click " + R + "m_renderBtn", "frames 60", "wait", "frames 5");
        Assert.Equal(2, gallery.childCount);
        Assert.Equal(400, gallery.GetChild(0).GetComponent<RawImage>().texture.width); // the new photo, at its smallest size
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void VrWalkthroughTurnsTheUiCameraOffUntilLeft()
    {
        if (Harness.Elsewhere()) return;
        DrawnRoom();
        SaveFromRender("Ann flat");
        var ui = GameObject.Find("UIRoot/UI Camera");
        for (int i = 0; i < 2; i++) // entered twice: leaving the first doesn't close the second
        {
            if (i > 0) Harness.Run("click " + X + "xuanran_Btn/Image", "frames 5", "click " + X + "xuanranPanel/RenderEffectTexture", "frames 5");
            Harness.Run("click " + R + "m_vrBtn", "frames 5");
            Assert.False(ui.activeSelf);
            Assert.True(XRSettings.enabled);
            var centre = RenderCtrl.rooms[0].PolygonCenter;
            var rig = GameObject.Find("VR").transform.position;
            Assert.Equal(centre.x, rig.x, 3);
            Assert.Equal(centre.y, rig.z, 3);
            Harness.Run("key Escape", "frames 5");
            Assert.True(ui.activeSelf);
            Assert.Null(GameObject.Find("VR"));
            Assert.False(XRSettings.enabled);
        }
    }

    [Fact]
    public void IpLocationGivesTheProvinceAndCity()
    {
        if (Harness.Elsewhere()) return;
        Harness.BootLogin();
        string got = null;
        SystemEvt.StartCoroutineAction(IPgpsPos.GetInfo((province, city) => got = province + city));
        Harness.Run("wait");
        Assert.Equal("广东省广州市", got);
    }

    [Fact]
    public void QuitWithSaveQuitsOnceSaved()
    {
        if (Harness.Elsewhere()) return;
        DrawnRoom();
        Harness.Run("key Escape", "frames 2", "click UIRoot/Canvas/UICommonTips/m_bg/btn2", "wait", "frames 5");
        Assert.False(EngineHost.QuitRequested);
        Harness.Run("set " + S + "bg/jibenPanel/InputField Ann flat", "click " + S + "sureBtn", "wait", "frames 10");
        Assert.True(EngineHost.QuitRequested);
        Assert.Equal("Ann flat", Order(LoginSucces.orderID)["name"].ToString());
    }
}
