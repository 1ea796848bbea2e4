/*
 * The catalogue record of a placed good, kept in ModelInfo.info: the goods_info "data" object
 * (id, name, layer, img, seller_id, category_id …), its picture, the size of its box collider and
 * its layer code.
 */
using LitJson;
using UnityEngine;

namespace script.common
{
    public struct CurrentGoodInfo
    {
        public JsonData json;
        public Texture2D m_texture;
        public Vector3 size;
        public string type;
    }
}
