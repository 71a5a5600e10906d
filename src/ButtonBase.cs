/*
 * Base for the UI test buttons: on enable it wires the sibling Button's click to the virtual
 * OnClicked and caches a child Text that SetText writes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonBase : MonoBehaviour
{
    private Button button;
    private Text text;

    private void OnEnable()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClicked);

        text = GetComponentInChildren<Text>();
    }

    private void OnDisable()
    {
        button.onClick.RemoveAllListeners();
    }

    public virtual void OnClicked()
    {

    }

    public void SetText(string s)
    {
        text.text = s;
    }
}
