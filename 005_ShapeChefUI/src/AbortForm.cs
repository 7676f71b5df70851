using System;
using System.Drawing;
using System.Windows.Forms;
using Lantevex.QuataTor.Common.Localization;
using Lantevex.QuataTor.UI.Common.Controls;

internal sealed partial class AbortForm : AutoScalableForm
{
    private event EventHandler AbortedInternalEvent;

    #region Events

    /// <summary>
    /// Adds an event handler for the abort button
    /// </summary>
    /// <param name="e"></param>
    public void AddAborted(EventHandler e)
    {
        AbortedInternalEvent += e;
    }

    /// <summary>
    /// Removes the event handler for the abort button.
    /// </summary>
    /// <param name="e"></param>
    public void RemoveAborted(EventHandler e)
    {
        AbortedInternalEvent -= e;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the message shown in the form.
    /// </summary>
    public string GetMessage()
    {
        return lblMessage.Text;
    }

    /// <summary>
    /// Sets the message shown in the form.
    /// </summary>
    public void SetMessage(string e)
    {
        lblMessage.Text = e;
    }

    #endregion

    #region Constructors

    /// <summary>
    /// A parameterless constructor for the AbortForm
    /// </summary>
    public AbortForm()
    {
        InitializeComponent();
        InitializeStrings();
    }

    #endregion

    #region Overridden Methods

    /// <summary>
    /// Updates the image that the cmdAbort control will use.
    /// </summary>
    /// <param name="density">Compression factor for Images</param>
    protected override void InitImageResources(float density)
    {
        if (cmdAbort != null)
        {
            Image image = cmdAbort.Values.Image;
            cmdAbort.Values.Image = Lantevex.QuataTor.UI.Resources.Resources.ControlCancelSmall(density);

            if (image != null)
            {
                image.Dispose();
            }
        }
        base.InitImageResources(density);
    }

    #endregion

    #region Event Raising Methods

    protected void OnAborted()
    {
        if (AbortedInternalEvent != null)
        {
            AbortedInternalEvent(this, EventArgs.Empty);
        }
    }

    #endregion

    private void InitializeStrings()
    {
        cmdAbort.Text = Strings.AbortButton;
    }

    #region Event Handlers

    /// <summary>
    /// Disables the abort button and raises the abort event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void cmdAbort_Click(object sender, EventArgs e)
    {
        cmdAbort.Enabled = false;
        OnAborted();
    }

    /// <summary>
    /// Keeps the user from closing the form.
    /// </summary>
    private void AbortForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (e.CloseReason == CloseReason.UserClosing)
        {
            e.Cancel = true;
        }
    }

    #endregion
}
