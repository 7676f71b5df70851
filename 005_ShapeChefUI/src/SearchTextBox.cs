/*
 * Turns keyboard and focus input into two events. Enter, Tab or losing focus while visible submit
 * the trimmed text, while Escape or empty input raise the cancel event. Handlers are added and
 * removed through methods instead of event syntax.
 */
using System;
using System.Windows.Forms;

using ComponentFactory.Krypton.Toolkit;

/// <summary>
/// A text box that reports submitted or cancelled input.
/// </summary>
internal sealed class SearchTextBox : KryptonTextBox
{
    private EventHandler<SubmittedEventArgs> submitted;
    private EventHandler cancelled;

    public SearchTextBox()
    {
    }

    public void AddSubmittedHandler(EventHandler<SubmittedEventArgs> handler)
    {
        submitted += handler;
    }

    public void RemoveSubmittedHandler(EventHandler<SubmittedEventArgs> handler)
    {
        submitted -= handler;
    }

    public void AddCancelledHandler(EventHandler handler)
    {
        cancelled += handler;
    }

    public void RemoveCancelledHandler(EventHandler handler)
    {
        cancelled -= handler;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        if (e.KeyData == Keys.Enter || e.KeyData == Keys.Tab)
        {
            // SuppressKeyPress also stops the character reaching the box, so Enter and Tab insert
            // nothing.
            e.Handled = true;
            e.SuppressKeyPress = true;
            CommitText();
        }
        else if (e.KeyData == Keys.Escape)
        {
            e.Handled = true;
            Cancel();
        }

        base.OnKeyDown(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
        // Focus loss commits only while the box is visible.
        if (Visible)
        {
            CommitText();
        }

        base.OnLostFocus(e);
    }

    protected void OnSubmitted(string text)
    {
        if (submitted != null)
        {
            submitted(this, new SubmittedEventArgs(text));
        }
    }

    protected void OnCancelled()
    {
        if (cancelled != null)
        {
            cancelled(this, EventArgs.Empty);
        }
    }

    private void CommitText()
    {
        // Text is trimmed, so "  ab " submits "ab", and input that is only whitespace cancels
        // instead of submitting.
        string text = Text.Trim();
        if (text != string.Empty)
        {
            OnSubmitted(text);
            return;
        }

        Cancel();
    }

    private void Cancel()
    {
        OnCancelled();
    }
}
