using UnityEngine;
using UnityEngine.UI;

public class ButtonBase : MonoBehaviour
{
    private Button b;
    private Text t;

    /// <summary>
    /// Subscribes on enable; disabling clears every listener, so re-enabling never
    /// double-registers.
    /// </summary>
    private void OnEnable()
    {
        b = GetComponent<Button>();
        b.onClick.AddListener(OnClicked);

        t = GetComponentInChildren<Text>();
    }

    private void OnDisable()
    {
        b.onClick.RemoveAllListeners();
    }

    public virtual void OnClicked()
    {

    }

    public void SetText(string s)
    {
        t.text = s;
    }
}
