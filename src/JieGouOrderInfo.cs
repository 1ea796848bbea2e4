/*
 * The saved record of one house structure (pillar, beam, platform) in an order: its catalogue id,
 * position, rotation and scale (as text) and its kind. OrderMgr saves JieGouMgr.JieGouList under
 * "BuJian" and RegainHouseMgr rebuilds the structures from it.
 */
public class JieGouOrderInfo
{
    public string goodID;
    public string px;
    public string py;
    public string pz;
    public string rx;
    public string ry;
    public string rz;
    public string sx;
    public string sy;
    public string sz;
    public string jiegouType;
}
