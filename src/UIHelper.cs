using UnityEngine;
using UnityEngine.UI;

public class UIHelper
{
    public UIHelper() 
    {
    }

    // Adjust width to fit image's height
    // Height is fixed value, width is changeable
    public static void FitImageImageSizeForSpriteWidth(Image image)
    {
        Vector2 imageSize = image.GetComponent<RectTransform>().sizeDelta;
        Rect spriteRect = image.sprite.rect;
        // Keeps the sprite's aspect ratio at the fixed height. For example, a 200x100 sprite at
        // height 50 gets width 100.
        imageSize.x = spriteRect.width * imageSize.y / spriteRect.height;
        image.GetComponent<RectTransform>().sizeDelta = imageSize;
    }

    // Apply font setting to UI.Text component
    public static void SetFont(Text[] textArray, Font font)
    {
        for (int i = 0; i < textArray.Length; ++i)
        {
            // Null entries are skipped rather than stopping the loop.
            if (null == textArray[i])
            {
                continue;
            }
            textArray[i].font = font;
        }
    }
}
