/*
 * Base class for screens: opening fades the CanvasGroup in, closing hides the object at once, and
 * the raycast filter blocks input until the screen is fully opaque.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class SceneCtrl : MonoBehaviour, ICanvasRaycastFilter
{
    [HideInInspector]
    public CanvasGroup cg;
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // Raycasts pass only at alpha exactly 1, so clicks are ignored during the fade-in.
        return CG.alpha == 1;
    }

    /// <summary>
    /// Lazy getter: uses the stored group, otherwise the existing component, otherwise adds one.
    /// </summary>
    public CanvasGroup CG
    {
        get
        {
            if (cg == null)
            {
                cg = GetComponent<CanvasGroup>();
            }
            if (cg == null)
            {
                cg = gameObject.AddComponent<CanvasGroup>();
            }
            return cg;
        }
    }

    public virtual void OpenScene()
    {
        // Kills running tweens on the group so an earlier fade cannot fight this one; the new fade
        // uses unscaled time.
        CG.DOKill();
        CG.alpha = 0;
        gameObject.SetActive(true);
        CG.DOFade(1, 0.2f).SetUpdate(true).SetEase(Ease.Linear);
    }

    public virtual void CloseScene()
    {
        gameObject.SetActive(false);
    }
}
