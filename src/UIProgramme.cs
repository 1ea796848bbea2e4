/*
 * Builds a scrolling picker of brick items. Start stacks three labelled grids (single, double and
 * multi) down a content rect, sizes the content to fit, and fills each grid from LoadDataManager
 * configs. LoadItem gives each item an id in a range for its type and hooks up its toggle. OnTogg
 * turns the checked item's sprite into a texture and dispatches it with the id cast to
 * ProgramMapType. The bodaDrick section title is hidden and its grid is not filled here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using comm_deploy;//【通用】部署服务 Service.
using script.common;
public class UIProgramme : UIBase
{
    public Transform singGrid;
    public Transform doubleGrid;
    public Transform manyGrid;
    public Transform bodaGrid;

    public Transform m_singTrans;
    public Transform m_doubleTrans;
    public Transform m_manyTrans;
    public Transform m_bodaTrans;
    public RectTransform m_cotent;

    /// <summary>
    /// Item counts per grid, title x, grid x, the vertical step between a title and its grid, and
    /// the running y cursor.
    /// </summary>
    private int m_sing = 5, m_double = 24, m_many = 62, m_textValuer = 55, m_gridValue = 14,
        m_singIndex = -40, m_PoY = 0;


    private ITEM_SINGLEBRICK item_singConfig;
    private ITEM_DOUBLEBRICK item_doublConfig;
    private ITEM_MULTIBRICK item_multiConfig;

    public override bool Init(UIData data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();

        // Layout with the defaults: single title at -40 and single grid at -80. Five items take
        // three rows, so the cursor moves to -510 for the double title and -550 for its grid. 24
        // items move it to -2240 and -2280, and 62 items end at -6630, which becomes the content
        // height.
        m_singTrans.localPosition = new Vector3(m_textValuer, m_singIndex, 0f);
        m_PoY = 2 * m_singIndex;
        singGrid.localPosition = new Vector3(m_gridValue, m_PoY, 0f);

        m_PoY += OnPo(m_sing); ;
        m_doubleTrans.localPosition = new Vector3(m_textValuer, m_PoY, 0);
        m_PoY += m_singIndex;
        doubleGrid.localPosition = new Vector3(m_gridValue, m_PoY, 0f);

        m_PoY += OnPo(m_double);
        m_manyTrans.localPosition = new Vector3(m_textValuer, m_PoY, 0);
        m_PoY += m_singIndex;
        manyGrid.localPosition = new Vector3(m_gridValue, m_PoY, 0f);

        m_PoY += OnPo(m_many);
        m_bodaTrans.gameObject.SetActive(false);

        m_cotent.sizeDelta = new Vector2(m_cotent.sizeDelta.x,Math.Abs(m_PoY));
        for (int i = 0; i < m_sing; i++)
        {
            LoadItem(DrickType.singDrick, i, singGrid.transform);
        }
        for (int i = 0; i < m_double; i++)
        {
            LoadItem(DrickType.doubleDrick, i, doubleGrid.transform);
        }
        for (int i = 0; i < m_many; i++)
        {
            LoadItem(DrickType.manyDrick, i, manyGrid.transform);
        }
    }


    /// <summary>
    /// Height of a grid of m_count items laid out two per row, each row 110 high with 30 between
    /// rows, plus one spacing step. The result is negative because the layout grows downward. Five
    /// items: 3 rows, 3×110 + 2×30 = 390, result -430.
    /// </summary>
    int OnPo(int m_count)
    {
        int count = m_count / 2;
        if (m_count % 2 != 0)
        {
            count++;
        }
        int y = count * 110 + (count - 1) * 30;
        return -y + m_singIndex;
    }

    void LoadItem(DrickType type, int index, Transform trans)
    {

        GameObject item= Singleton<UIManager>.Instance.AddPrefabs(trans,"brickItem",Vector3.one);
        Text m_itemText = item.transform.Find("Background/Label").GetComponent<Text>();
        string label=string.Empty;
        item.SetActive(true);
        BrickItem _item = item.GetComponent<BrickItem>();

        string iconName = string.Empty;
        int id = 0; //分别对应编号 1-100 单块，101-200 双坯，201-300 多块  后会根据这几个范围索引
        if (type == DrickType.singDrick)
        {
            id =index+1;
            item_singConfig = LoadDataManager.Instance.GetSingleConfig(index);
            iconName = item_singConfig.item_icon;
            label = item_singConfig.item_name;
        }
        else if (type == DrickType.doubleDrick)
        {
            id = index + 101;
            item_doublConfig = LoadDataManager.Instance.GetDoubleConfig(index);
            iconName = item_doublConfig.item_icon;
            label = item_doublConfig.item_name;
        }
        else if (type == DrickType.manyDrick)
        {
            id = index + 201;
            item_multiConfig = LoadDataManager.Instance.GetMultiConfig(index);
            iconName = item_multiConfig.item_icon;
            label = item_multiConfig.item_name;
        }
        else if (type == DrickType.bodaDrick)
        {
            // bodaDrick items take no config. The icon name is built from the index, and index 0
            // gets its own label.
            id = index + 301;
            iconName = "m_waveLine_" + index;
            if (index == 0)
            {
                label = "无角砖";
            }
            else
            {
                label = "有角砖";
            }
        }

        CommonUtils.LoadSprite(_item.img, CommonUtils.ImageType.brick, iconName);
        // Joining the grid's ToggleGroup keeps one item checked per grid.
        _item.togg.group = trans.GetComponent<ToggleGroup>();
        m_itemText.text = label;
        // The lambda captures this item's type and id. The toggle fires on both checking and
        // unchecking.
        _item.togg.onValueChanged.AddListener((a) => { OnTogg(_item.togg, type, id); });
    }

    void OnTogg(Toggle togg, DrickType type, int id)
    {

        // Unchecking does nothing; only the newly checked item is sent.
        if (togg.isOn)
        {

            #region define texture
            Sprite _sprite = togg.GetComponent<BrickItem>().img.sprite;
            Texture2D m_texture = null;
            // Copies the sprite's rectangle out of its texture into a new one. GetPixels needs the
            // source texture to be readable.
            Texture2D t = new Texture2D((int)_sprite.rect.width, (int)_sprite.rect.height);
            Color[] pixels = _sprite.texture.GetPixels((int)_sprite.textureRect.x, (int)_sprite.textureRect.y, (int)_sprite.textureRect.width, (int)_sprite.textureRect.height);
            t.SetPixels(pixels);
            t.Apply();
            m_texture = t;
            #endregion
            ProgramMapType _type = ProgramMapType.none;
            // The id becomes the map type directly, so ProgramMapType values must match the id
            // ranges set in LoadItem.
            _type =(ProgramMapType)(id);
            // bodaDrick items go out as a separate message type.
            if (type == DrickType.bodaDrick)
            {
                GameMessage<MessageDef.OnProgrammeBoDaXian>.Dispatch(new MessageDef.OnProgrammeBoDaXian()
                {
                    arg_type = _type,
                    arg_texrure = m_texture
                });
            }
            else
            {
                GameMessage<MessageDef.OnProgrammeType>.Dispatch(new MessageDef.OnProgrammeType()
                {
                    arg_type = _type,
                    arg_texrure = m_texture
                }
                );
            }
        }
    }
}
