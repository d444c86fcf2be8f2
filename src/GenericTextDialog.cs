using UnityEngine;

public class GenericTextDialog : MonoBehaviour
{
    public tk2dTextMesh BodyText;
    public tk2dUIItem CloseButton;
    public tk2dUIItem ActionButton;
    
    private System.Action OnAction;
    public System.Action OnClose;

    void Start()
    {
        CloseButton.OnClick += CloseButton_Click;
        ActionButton.OnClick += ActionButton_Click;
    }

    public void Show(string text, System.Action onAction)
    {
        gameObject.SetActive(true);
        BodyText.text = text;

        // With an action button the close button moves to x -85 to make room beside it; alone it
        // sits at x -5.
        bool actionExists = (onAction != null);
        ActionButton.gameObject.SetActive(actionExists);

        Vector3 pos = CloseButton.transform.localPosition;
        if (actionExists)
        {
            // Each Show replaces the action, and Trigger clears it after each use so one Show's
            // action does not run on a later Show.
            OnAction = onAction;
            pos.x = -85;
        }
        else
        {
            pos.x = -5;
        }
        CloseButton.transform.localPosition = pos;

        BodyText.Commit();
    }

    private void CloseButton_Click()
    {
        Trigger(null);
    }

    private void ActionButton_Click()
    {
        Trigger(OnAction);
    }

    /// <summary>
    /// Hides the dialog and resets OnClose and the action before calling them, so the action can
    /// safely open this dialog again; callers set OnClose again before each Show.
    /// </summary>
    private void Trigger(System.Action action)
    {
        gameObject.SetActive(false);
        System.Action onClose = OnClose;
        OnClose = null;
        OnAction = null;

        if (action != null)
        {
            action();
        }

        if (onClose != null)
        {
            onClose();
        }
    }
}
