using System.Collections.Generic;
using UnityEngine;
using ELSANO;

/// <summary>
/// A stack of forms on one UI layer (Main = 0, Hint = 2). The top of StackComLayer is the form
/// in front; pushing opens a form and popping closes it.
/// </summary>
public class UILayerStack : MonoBehaviour
{
    public int Layer
    {
        get;
        set;
    }

    public Stack<Form> StackComLayer = new Stack<Form>();

    /// <summary>
    /// Takes a closed cached form of that name, or creates one under this layer; null when the
    /// form cannot be made.
    /// </summary>
    public Form PushForm(string name)
    {
        Form f = FormManager.Instance.GetForm(name, gameObject);
        if (f == null)
            return null;
        PushForm(f);
        return f;
    }

    /// <summary>
    /// The form goes on the stack before it opens, so code run by Open already sees it on top.
    /// Its canvas is drawn above the form it covers.
    /// </summary>
    public virtual void PushForm(Form f)
    {
        f.baseLayerStack = this;
        Form top = TopForm();
        Canvas canvas = f.GetComponent<Canvas>();
        if (canvas != null)
        {
            int depth = top != null && top.GetComponent<Canvas>() != null ? top.GetHighestDepth() : 0;
            canvas.sortingOrder = depth;
            f.SetDepth(depth, 0);
        }
        StackComLayer.Push(f);
        f.Open();
    }

    public virtual Form PopForm()
    {
        if (StackComLayer.Count == 0)
            return null;
        Form f = StackComLayer.Pop();
        if (f != null)
            f.Close();
        return f;
    }

    public Form TopForm()
    {
        if (StackComLayer.Count == 0)
            return null;
        return StackComLayer.Peek();
    }

    public void ClearAllForms()
    {
        while (StackComLayer.Count > 0)
        {
            PopForm();
        }
    }

    public bool IsTopmostFormInShowByType(FormType type)
    {
        Form top = TopForm();
        return top != null && top.GetFormType() == type;
    }

    public int GetFormStackNum()
    {
        return StackComLayer.Count;
    }

    public bool IsLayerShow()
    {
        return gameObject.activeSelf;
    }

    public void PopAllFormUntilType(FormType type)
    {
        while (StackComLayer.Count > 0 && !IsTopmostFormInShowByType(type))
        {
            PopForm();
        }
    }
}
