using UnityEngine;

/// <summary>
/// 模型部件自转(如风扇叶)：每秒绕自身Y轴转 speed 度；替换材质时停转
/// </summary>
public class HOTween_NoRotation : MonoBehaviour
{
    public float speed = 90f;

    void Update()
    {
        transform.Rotate(0, speed * Time.deltaTime, 0, Space.Self);
    }
}
