/*
 * Turns the assigned text red while the pointer is held on this element and back to black on
 * release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {

        m_Text.color = Color.red;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        m_Text.color = Color.black;
    }

    [SerializeField]
    Text m_Text;
}
