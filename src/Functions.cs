/*
 * Static helpers that show an integer's digits on sprite renderers, load an image file as a
 * texture, and store a random ten-character ID in CmnMng.UUID.
 */
using UnityEngine;

public class Functions : MonoBehaviour {
    public Functions()
    { }
    public static void DispNumber(int score, int digit, SpriteRenderer[] renderers, SpriteRenderer[] comma, Sprite[] sprites)
    {
        int d = 1;
        // renderers[i] shows the 10^i place, ones first; places beyond the number's length become
        // blank, so 105 over 5 digits gives 5,0,1,blank,blank.
        for (int i = 0; i < digit; i++)
        {
            var n = score / d % 10;
            renderers[i].sprite = sprites[n];
            if (i > 0 && i >= score.ToString().Length - 1 && n == 0)
            {
                renderers[i].sprite = null;
            }
            d *= 10;
        }
    }
    public static void DispNumberZero(int score, int digit, SpriteRenderer[] renderers, SpriteRenderer[] comma, Sprite[] sprites)
    {
        int d = 1;
        for (int i = 0; i < digit; i++)
        {
            var n = score / d % 10;
            renderers[i].sprite = sprites[n];
            if (i > 0 && i >= score.ToString().Length - 1 && n == 0)
            {
                // Leading places show the zero sprite instead, so 105 over 5 digits reads 00105.
                renderers[i].sprite = sprites[0];
            }
            d *= 10;
        }
    }
    /// <summary>
    /// フルパスを指定してテクスチャを読み込む
    /// </summary>
    public static Texture2D ReadTexture(string path, int width, int height)
    {
        var binary = System.IO.File.ReadAllBytes(path);
        var texture = new Texture2D(width, height);
        texture.LoadImage(binary);
        texture.filterMode = FilterMode.Bilinear;
        return texture;
    }
    public static void makeUUID()
    {
        string baseLetter = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        string time = "";

        for (int i = 0; i < 10; i++)
        {
            // Random.Range with ints excludes its upper bound, so each pick is one of the 62
            // letters.
            time += baseLetter.Substring(Random.Range(0, baseLetter.Length), 1);
        }

        CmnMng.UUID = time;
    }
}
