// The start's `show`: the screen as text, one item a line.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class Scene
{
    /// <summary>
    /// Builds a text snapshot: the names of the canvas's active top-level layers, then each layer's
    /// readable items as path=value lines, then lines for the craft, the scene, the music and,
    /// while the logo is shown, its state.
    /// </summary>
    public static string Show(GameObject canvas)
    {
        StringBuilder sb = new StringBuilder();
        // Only each layer's own activeSelf is checked.
        List<Transform> layers = Children(canvas.transform).Where(t => t.gameObject.activeSelf).ToList();
        sb.AppendLine("layers: " + string.Join(" ", layers.Select(t => t.name)));
        foreach (Transform layer in layers)
            Walk(layer, layer.name, sb);

        RollyCanvas rc = canvas.GetComponent<RollyCanvas>();
        Transform craft = rc.m_sphere;
        Material mat = craft.Find("feixingqi_01").GetComponent<Renderer>().sharedMaterial;
        Vector3 p = craft.position;
        sb.Append(string.Format(CultureInfo.InvariantCulture, "craft: {0} at ({1:F2}, {2:F2}, {3:F2}) angle {4} material {5}",
            craft.gameObject.activeInHierarchy ? "on" : "off", p.x, p.y, p.z, Angle(craft.parent.eulerAngles.z), mat.name));
        Vector4 color = mat.GetVector("_color");
        // A _color of (0,0,0,0) is left out of the line.
        if (color.x != 0 || color.y != 0 || color.z != 0 || color.w != 0)
            sb.Append(" color " + Rgba(color.x, color.y, color.z, color.w));
        if (mat.mainTexture != null)
            sb.Append(" texture " + mat.mainTexture.name);
        sb.AppendLine();

        cameraFollow follow = Camera.main.GetComponent<cameraFollow>();
        Color bg = Camera.main.backgroundColor;
        Texture uv = follow.m_jiangliBg.GetComponent<Renderer>().sharedMaterial.GetTexture("_uv");
        sb.AppendLine("scene: background " + Rgba(bg.r, bg.g, bg.b, bg.a) + " texture " + (uv == null ? "none" : uv.name)
            + (follow.m_jiangliBg.gameObject.activeSelf ? " reward" : ""));

        AudioSource music = rc.getMainControl().GetComponent<AudioSource>();
        sb.AppendLine("music: " + (music.clip == null ? "none" : music.clip.name) + (music.isPlaying ? " playing" : " stopped") + (music.mute ? " muted" : ""));

        LogoPlayer logo = canvas.transform.Find("logo").GetComponent<LogoPlayer>();
        if (logo.gameObject.activeSelf)
            sb.AppendLine("logo: " + (logo.videoPlayer.isPlaying ? "video" : logo.m_imgLogo.activeSelf ? "image" : "waiting"));
        // TrimEnd drops the final newline that AppendLine left.
        return sb.ToString().TrimEnd();
    }

    static IEnumerable<Transform> Children(Transform t)
    {
        for (int i = 0; i < t.childCount; i++)
            yield return t.GetChild(i);
    }

    static void Walk(Transform t, string path, StringBuilder sb)
    {
        UIAtlasFontNumber number = t.GetComponent<UIAtlasFontNumber>();
        if (number != null)
        {
            // The value joins the names of the active digit sprites in m_images order, so images
            // with sprites 1 and 2 give "=#12"; nothing below a number is walked.
            string value = string.Concat(number.m_images.Where(i => i.gameObject.activeSelf && i.sprite != null).Select(i => i.sprite.name));
            if (value.Length > 0)
                sb.AppendLine(path + "=#" + value);
            return;
        }
        Text text = t.GetComponent<Text>();
        // Texts that are null or empty are skipped.
        if (text != null && !string.IsNullOrEmpty(text.text))
            sb.AppendLine(path + "=" + text.text);
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null && toggle.isOn)
            sb.AppendLine(path + " on, mark " + Children(t.parent).Where(c => c.gameObject.activeSelf).ToList().IndexOf(t));
        Image image = t.GetComponent<Image>();
        // An image is listed only if its alpha is above 0 and it has a sprite or is partly filled,
        // so the shop's Tips image, made with alpha 0, is never listed.
        if (image != null && image.color.a > 0 && (image.sprite != null || image.fillAmount < 1))
            sb.AppendLine(path + " [" + (image.sprite == null ? "" : image.sprite.name) + "]"
                + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture) : "")
                + (image.color.a < 1 ? " alpha " + image.color.a.ToString("F2", CultureInfo.InvariantCulture) : ""));
        foreach (Transform child in Children(t))
            if (child.gameObject.activeSelf)
                Walk(child, path + "/" + child.name, sb);
    }

    static string Angle(float z)
    {
        // Rounds first, then maps values above 180 to negatives: 270.4 prints -90, while 180 stays
        // 180.
        return (Mathf.Round(z) > 180 ? Mathf.Round(z) - 360 : Mathf.Round(z)).ToString(CultureInfo.InvariantCulture);
    }

    static string Rgba(float r, float g, float b, float a)
    {
        // Each 0..1 channel becomes 0..255, joined by underscores: (1, 0.5, 0, 1) gives
        // 255_128_0_255.
        return string.Join("_", new[] { r, g, b, a }.Select(v => Mathf.RoundToInt(v * 255).ToString()));
    }
}
