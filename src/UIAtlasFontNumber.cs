/*
 * Shows a whole number as a row of digit sprites, one UI Image per digit, cloning m_prefab when
 * more digits are needed and hiding images left over from longer numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UIAtlasFontNumber : MonoBehaviour {
    public Sprite[] m_numberSprites;
    public List<Image> m_images = new List<Image>();
    public GameObject m_prefab;
    public int m_number;
    public int m_fontWidth = 17;

    /// <summary>
    /// Digits come out least significant first, so they are drawn from the end of the list: 305
    /// gives [5, 0, 3] and the images show 3, 0, 5. The do-while makes 0 show a single digit; a
    /// negative number yields a negative sprite index and throws.
    /// </summary>
    public void SetNumber(int number, float childOffset, bool tag = false)
    {
        m_number = number;
        List<int> list = new List<int>();
        do
        {
            int i = number % 10;
            number = number / 10;
            list.Add(i);
        } while (number > 0);

        int offset = 0;
        if(tag)
        {
            // With tag set, the row starts 20 units further left per extra digit, so three digits
            // shift it by 40.
            offset += (list.Count - 1) * 20;
        }
        float tmpPosX = m_prefab.transform.localPosition.x - offset;
        if (list.Count > m_images.Count)
        {
            int num = list.Count - m_images.Count;
            for (int i = 0; i < num; i++)
            {
                GameObject go = GameObject.Instantiate<GameObject>(m_prefab, this.transform);
                go.transform.localPosition = new Vector3(tmpPosX + m_images.Count * m_fontWidth, 0, 0);
                Image img = go.GetComponent<Image>();
                m_images.Add(img);
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            // Spacing is m_fontWidth minus childOffset: with 17 and 2, each digit sits 15 units
            // right of the previous one.
            m_images[i].transform.localPosition = new Vector3(tmpPosX + i * (m_fontWidth - childOffset), 0, 0);
            m_images[i].gameObject.SetActive(true);
            m_images[i].sprite = m_numberSprites[list[list.Count - 1 - i]];
        }
        for (int i = list.Count; i < m_images.Count; i++)
        {
            m_images[i].gameObject.SetActive(false);
        }
    }

    public void SetColor(Color color)
    {
        for (int i = 0; i < m_images.Count; i++)
        {
            m_images[i].color = color;
        }
    }

    public void hide()
    {
        for (int i = 0; i < m_images.Count; i++)
        {
            m_images[i].gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        for (int i = 0; i < m_images.Count; i++)
        {
            m_images[i].gameObject.SetActive(true);
        }
    }
}
