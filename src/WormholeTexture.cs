/*
 * Plays a sprite-sheet animation on the _Emissive texture. The scale shows one cell of a colCount
 * × rowCount grid, and while the object is visible the offset steps to the next cell fps times a
 * second, looping.
 */
using UnityEngine;

public class WormholeTexture : MonoBehaviour
{
    public int colCount = 4;
    public int rowCount = 4;
    public int fps = 10;
    private Vector2 offset, size;

    private void Awake()
    {
        size = new Vector2(1f / colCount, 1f / rowCount);
        renderer.material.SetTextureScale("_Emissive", size);
    }

    private void FixedUpdate()
    {
        if (renderer.isVisible)
        {
            SetSpriteAnimation(colCount, rowCount);
        }
    }

    // Создание анимации из текстуры
    void SetSpriteAnimation(int colCount, int rowCount)
    {
        // Вычисляем индекс
        int index = (int)(Time.time * fps);
        // Повторяем обычно когда доходим конца анимации
        index = index % (colCount * rowCount);
        // Смещение по текстуре
        int coll = (index % colCount);
        int rowl = (index / colCount);
        float xp = coll * size.x;
        // Rows count from the top, since texture offsets start at the bottom. Example: 4×4 at fps
        // 10 and time 1.35 s gives index 13, column 1, row 3, offset (0.25, 0).
        float yp = 1f - size.y - rowl * size.y;

        renderer.material.SetTextureOffset("_Emissive", new Vector2(xp, yp));
    }
}
