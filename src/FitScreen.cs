/*
 * Stretches this object's local scale once at start so a 720×1280 design fills the screen: x on
 * wider screens, y on taller ones, by the ratio of the two aspects.
 */
using UnityEngine;

public class FitScreen : MonoBehaviour
{
    public static int Width = 720;
    public static int Height = 1280;
    void Start()
    {
        float designRatio = FitScreen.Width / (float)FitScreen.Height;
        float screenRatio = Screen.width / (float)Screen.height;
        Vector3 _sca = transform.localScale;
        if (screenRatio > designRatio)
        {
            _sca.x *= Height / (float)Screen.height * Screen.width / Width;
        }
        else
        {
            _sca.y *= Width / (float)Screen.width * Screen.height / Height;
        }
        transform.localScale = _sca;
    }
}
