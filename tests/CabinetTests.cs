// The custom-cabinet modes (wardrobe 衣柜, kitchen 橱柜) as a user runs them from the UIComm tool bar.
using UnityEngine;
using Xunit;

public class CabinetTests
{
    const string Panel = "UIRoot/Canvas/UIYiGUI/";

    static string Items() => string.Join(",", System.Linq.Enumerable.Select(
        GameObject.Find(Panel + "m_wrapCotent").GetComponentsInChildren<YiGui_BanJianDownLoad>(), d => d.name));

    [Fact]
    public void EachModeOpensItsPanelAndListsItsCatalogue()
    {
        Harness.EnterMain();
        Harness.Run("click UIRoot/Canvas/UIComm/yiguiBtn", "wait", "frames 5");
        Assert.Equal(EnumList.PayProjec.YiGui, EnumList.payProject);
        Assert.Equal("7001,7002", Items());
        Harness.Run("click " + Panel + "closeBtn", "frames 5", "click UIRoot/Canvas/UIComm/chuguiBtn", "wait", "frames 5");
        Assert.Equal(EnumList.PayProjec.ChuGui, EnumList.payProject);
        Assert.Equal(Define.DefaultType.ChuGui, Define.defType);
        Assert.Equal("7101", Items());
    }
}
