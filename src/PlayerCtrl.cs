/*
 * Turns a press and drag on this UI element into movement for the Target rigidbody. The press
 * point is stored in world space. Each frame while pressed during a round, the offset from that
 * point to the pointer sets Role's facing and Target's velocity.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
public class PlayerCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Player移动速度
    /// </summary>
    private float Speed = 3;
    /// <summary>
    /// 摄像机
    /// </summary>
    public Camera TargetCamera;
    /// <summary>
    /// Player
    /// </summary>
    public Rigidbody Target;
    /// <summary>
    /// 模型
    /// </summary>
    public Transform Role;
    private bool touching;
    /// <summary>
    /// 鼠标点下的位置
    /// </summary>
    private Vector3 TouchPos;

    private void OnDisable()
    {
        touching = false;
    }
    private void Update()
    {
        if (touching && GameCtrl.isStart)
        {
            Vector3 _tempdir = TargetCamera.ScreenToWorldPoint(Input.mousePosition) - TouchPos;
            // Offsets of 0.2 world units or less are a dead zone that stops the body.
            if (_tempdir.magnitude > 0.2)
            {
                if (GameScene.instance.TeachCG.alpha == 1)
                {
                    GameScene.instance.FadeOutTeach();
                }
                _tempdir = _tempdir.normalized;
                // The drag lies in the camera's x/y plane and is mapped onto the world x/z ground;
                // e.g. a drag straight left faces -90 degrees.
                Role.SetEulerAnglesY(Vector3.Angle(new Vector3(_tempdir.x, 0, _tempdir.y), Vector3.forward) * (_tempdir.x < 0 ? -1 : 1));
                Target.velocity = new Vector3(_tempdir.x, 0, _tempdir.y) * Speed;
            }
            else
            {
                Target.velocity = Vector3.zero;
            }
        }
        else
        {
            // Velocity is overwritten every frame, so the body moves only while a drag beyond the
            // dead zone is held.
            Target.velocity = Vector3.zero;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {

        TouchPos = TargetCamera.ScreenToWorldPoint(Input.mousePosition);
        touching = true;

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        touching = false;
        Target.velocity = Vector3.zero;
    }

}
