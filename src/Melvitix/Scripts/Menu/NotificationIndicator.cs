/*
 * Shows a count badge, hiding the badge object entirely when the count is zero.
 */
using UnityEngine;

public class NotificationIndicator : MonoBehaviour
{
    public GameObject myGameObject;

    public TextMesh text;

    public void SetNumber(int number)
    {
        if (number == 0)
        {
            myGameObject.SetActive(false);
        }
        else
        {
            // Any nonzero value, negatives included, is written as text and shown.
            text.text = number.ToString();
            myGameObject.SetActive(true);
        }
    }
}
