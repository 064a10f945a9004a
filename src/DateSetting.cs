/*
 * Extension methods that change one part of a Unity vector or colour property and keep the others.
 * They cover Transform local and world position, local and world Euler angles, local scale,
 * Rigidbody velocity, and the alpha of a UI Text, a UI Image or a Material colour. Each method
 * reads the current value, builds a new Vector3 or Color with one component replaced or offset,
 * and assigns the whole value back. This is needed because these properties return struct copies
 * whose fields cannot be set in place.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public static class DateSetting
{
    /// <summary>
    /// Adds an offset to the local y instead of replacing it, e.g. a local y of 2 with y = 0.5
    /// becomes 2.5; x and z are read back unchanged.
    /// </summary>
    public static void AddLocalPositionY(this Transform transform, float y)
    {
        Vector3 tempPos = new Vector3(transform.localPosition.x, transform.localPosition.y + y, transform.localPosition.z);
        transform.localPosition = tempPos;
    }
    public static void SetLocalPositionX(this Transform transform, float x)
    {
        Vector3 tempPos = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        transform.localPosition = tempPos;
    }
    public static void SetLocalPositionY(this Transform transform, float y)
    {
        Vector3 tempPos = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
        transform.localPosition = tempPos;
    }
    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        Vector3 tempPos = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
        transform.localPosition = tempPos;
    }

    /// <summary>
    /// The SetPosition methods work in world space, so the other two world coordinates stay put
    /// even if the parent is moved or rotated; the resulting local position is whatever Unity
    /// derives from the parent.
    /// </summary>
    public static void SetPositionX(this Transform transform, float x)
    {
        Vector3 tempPos = new Vector3(x, transform.position.y, transform.position.z);
        transform.position = tempPos;
    }
    public static void SetPositionY(this Transform transform, float y)
    {
        Vector3 tempPos = new Vector3(transform.position.x, y, transform.position.z);
        transform.position = tempPos;
    }
    public static void SetPositionZ(this Transform transform, float z)
    {
        Vector3 tempPos = new Vector3(transform.position.x, transform.position.y, z);
        transform.position = tempPos;
    }

    /// <summary>
    /// Euler angles are read back from the stored rotation, normalised to 0–360, so the untouched
    /// axes may come back as equivalent values different from those set earlier, e.g. a set of -10
    /// reads back as 350.
    /// </summary>
    public static void SetLocalEulerAnglesX(this Transform transform, float x)
    {
        Vector3 temp = new Vector3(x, transform.localEulerAngles.y, transform.localEulerAngles.z);
        transform.localEulerAngles = temp;
    }
    public static void SetLocalEulerAnglesY(this Transform transform, float y)
    {
        Vector3 temp = new Vector3(transform.localEulerAngles.x, y, transform.localEulerAngles.z);
        transform.localEulerAngles = temp;
    }
    public static void SetLocalEulerAnglesZ(this Transform transform, float z)
    {
        Vector3 temp = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, z);
        transform.localEulerAngles = temp;
    }
    /// <summary>
    /// Uses world rotation, so the resulting local angles depend on the parent's rotation.
    /// </summary>
    public static void SetEulerAnglesX(this Transform transform, float x)
    {
        Vector3 temp = new Vector3(x, transform.eulerAngles.y, transform.eulerAngles.z);
        transform.eulerAngles = temp;
    }
    public static void SetEulerAnglesY(this Transform transform, float y)
    {
        Vector3 temp = new Vector3(transform.eulerAngles.x, y, transform.eulerAngles.z);
        transform.eulerAngles = temp;
    }
    public static void SetEulerAnglesZ(this Transform transform, float z)
    {
        Vector3 temp = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, z);
        transform.eulerAngles = temp;
    }
    public static void SetLocalScaleX(this Transform transform, float x)
    {
        Vector3 temp = new Vector3(x, transform.localScale.y, transform.localScale.z);
        transform.localScale = temp;
    }
    public static void SetLocalScaleY(this Transform transform, float y)
    {
        Vector3 temp = new Vector3(transform.localScale.x, y, transform.localScale.z);
        transform.localScale = temp;
    }
    public static void SetLocalScaleZ(this Transform transform, float z)
    {
        Vector3 temp = new Vector3(transform.localScale.x, transform.localScale.y, z);
        transform.localScale = temp;
    }

    /// <summary>
    /// The Set methods replace one velocity axis, which overrides what physics put there for that
    /// axis this step; the Add methods below offset it instead, e.g. a y velocity of -3 with
    /// AddVelocityY(5) becomes 2.
    /// </summary>
    public static void SetVelocityX(this Rigidbody rigidbody, float x)
    {
        Vector3 temp = new Vector3(x, rigidbody.velocity.y, rigidbody.velocity.z);
        rigidbody.velocity = temp;
    }
    public static void SetVelocityY(this Rigidbody rigidbody, float y)
    {
        Vector3 temp = new Vector3(rigidbody.velocity.x, y, rigidbody.velocity.z);
        rigidbody.velocity = temp;
    }
    public static void SetVelocityZ(this Rigidbody rigidbody, float z)
    {
        Vector3 temp = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, z);
        rigidbody.velocity = temp;
    }

    public static void AddVelocityX(this Rigidbody rigidbody, float x)
    {
        Vector3 temp = new Vector3(rigidbody.velocity.x + x, rigidbody.velocity.y, rigidbody.velocity.z);
        rigidbody.velocity = temp;
    }
    public static void AddVelocityY(this Rigidbody rigidbody, float y)
    {
        Vector3 temp = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y + y, rigidbody.velocity.z);
        rigidbody.velocity = temp;
    }
    public static void AddVelocityZ(this Rigidbody rigidbody, float z)
    {
        Vector3 temp = new Vector3(rigidbody.velocity.x, rigidbody.velocity.y, rigidbody.velocity.z + z);
        rigidbody.velocity = temp;
    }

    /// <summary>
    /// Only the alpha changes; r, g and b are copied from the current colour, so an a of 0 hides
    /// the text without losing its tint.
    /// </summary>
    public static void SetTextA(this Text text, float a)
    {
        Color c = new Color(text.color.r, text.color.g, text.color.b, a);
        text.color = c;
    }
    public static void SetImageA(this Image image, float a)
    {
        Color c = new Color(image.color.r, image.color.g, image.color.b, a);
        image.color = c;
    }

    /// <summary>
    /// Material.color is the material's main colour property, so the alpha change shows on every
    /// renderer that uses this material instance.
    /// </summary>
    public static void SetColorA(this Material matrial, float a)
    {
        Color c = new Color(matrial.color.r, matrial.color.g, matrial.color.b, a);
        matrial.color = c;
    }
}
