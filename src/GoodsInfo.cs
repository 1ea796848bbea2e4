/// <summary>
/// Plain data holder made only of public string fields, so even the numeric-looking p, r and s
/// triples and the size fields are kept as text; nothing here parses or checks them.
/// </summary>
public class GoodsInfo
{
    public string good_name;
    public string goods_id;
    public string num;
    public string px;
    public string py;
    public string pz;
    public string rx;
    public string ry;
    public string rz;
    public string sx;
    public string sy;
    public string sz;
    public string url;
    public string Layer;
    public string currentFace;
    public string widths;
    public string heights;
    public string lengths;
    public string qiangID;
    public string type;

    public string floorTexIndex;
    public string floorTexTiledType;
}
