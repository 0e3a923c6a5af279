/*
 * Whenever game time passes offset, advances the day counter shown in text and moves offset 120
 * seconds further on.
 */
using UnityEngine; 
using UnityEngine.UI;

public class DayManager : MonoBehaviour
{
    public float offset;
    public Text text;
    private int day;

    void Update()
    {
        if (Time.time > offset)
        {
            this.offset += 120;
            day++;
            text.text = day.ToString();
        } 
    }
}
