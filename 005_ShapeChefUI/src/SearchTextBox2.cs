using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lantevex.QuataTor.Common.Localization;
using ComponentFactory.Krypton.Toolkit;

/// <summary>
/// Shows DefaultText in italic with the disabled color while empty and unfocused. _text holds the
/// real text, while base.Text may hold the placeholder.
/// </summary>
internal sealed class SearchTextBox2 : KryptonTextBox
{
    #region Variables

    private ButtonSpecAny _searchButtonSpec;
    private ButtonSpecAny _clearTextButtonSpec;
    private SizeF _scaleFactor = new SizeF(1f, 1f);
    private string _text = string.Empty;
    private bool _inSetText;
    private bool _isFocusClick;
    private string _defaultText = Strings.SearchBoxDefaultText;

    #endregion

    public SearchTextBox2()
    {
        this.FontSizeScaleFactorChanged += (s, e) => UpdateFont();            
    }

    protected override void OnHandleCreated(EventArgs e)
    {
        base.OnHandleCreated(e);

        // Define the buttons at the right of the search textbox
        if (_searchButtonSpec == null)
        {
            // The null check makes this run once. A recreated handle would otherwise add the
            // buttons and subscribe the handlers a second time.
            _searchButtonSpec = new ButtonSpecAny
            {
                Enabled = ButtonEnabled.False
            };

            _clearTextButtonSpec = new ButtonSpecAny();
            _clearTextButtonSpec.Click += (u, m) => ClearText();

            UpdateButtons();
            ButtonSpecs.AddRange(new[] { _searchButtonSpec, _clearTextButtonSpec });

            // Allow textbox's content to be selected, by default select all
            TextBox.MouseDown += HandleMouseDown;
            TextBox.GotFocus += (x, m) =>
            {
                // Only focus gained without a mouse button down selects all here. Mouse focus is
                // left to HandleMouseDown.
                if (Control.MouseButtons == MouseButtons.None)
                {
                    TextBox.SelectAll();
                    _isFocusClick = true;
                }
            };
            TextBox.Leave += (y, m) => _isFocusClick = false;

            ShowDefaultText();
        }
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        // Factors multiply across calls: 1.25 then 1.2 gives 1.5, and its width picks the button
        // image size.
        _scaleFactor = new SizeF(_scaleFactor.Width * factor.Width, _scaleFactor.Height * factor.Height);

        UpdateButtons();

        base.ScaleControl(factor, specified);
    }

    public override string Text
    {
        get { return _text; }
        set
        {
            // base.Text is only written on a real change, which avoids a needless TextChanged
            // round trip.
            if (value != _text)
            {
                _text = value;
                base.Text = _text;
            }
        }
    }

    public string GetDefaultText()
    {
        return _defaultText;
    }

    [Localizable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [RefreshProperties(RefreshProperties.All)]
    [Browsable(true)]
    public string DefaultText
    {
        set
        {
            if (value != _defaultText)
            {
                // If we are currently showing the default text to the user, then need to
                // update the UI to show the new text value
                bool currentlyShowingDefaultText = string.IsNullOrEmpty(Text) && !this.Focused;

                // Save new value to member variable ready for call to ShowDefaultText
                _defaultText = value;

                // Cause UI to change if necessary
                if (currentlyShowingDefaultText)
                    ShowDefaultText();
            }
        }
    }

    public void ClearText()
    {
        if (!string.IsNullOrEmpty(Text))
        {
            // Clear goes through OnTextChanged, which copies the empty text into _text.
            base.Clear();

            if (!Focused)
                ShowDefaultText();
        }
    }

    protected override void Dispose(bool disposing)
    {
        // The italic font is created by UpdateFont and owned here. It is detached before disposal
        // so the state never holds a disposed font.
        if (disposing)
            if (StateCommon.Content.Font != null)
            {
                Font temp = StateCommon.Content.Font;
                StateCommon.Content.Font = null;
                temp.Dispose();
            }

        base.Dispose(disposing);
    }
    
    protected override void OnTextChanged(EventArgs e)
    {
        // If not currently changing the text due to a call to SetText. 
        if (!_inSetText)
        {
            // Writes of the placeholder are skipped through _inSetText, so the placeholder never
            // becomes Text and TextChanged listeners only see real edits.
            Text = base.Text;

            // If user first clicked into a control without selecting everything     
            // and they pressed the delete key then the Text can now be empty.        
            // If we are not focused then display the default text instead.           
            if (string.IsNullOrEmpty(Text) && !this.Focused)
                ShowDefaultText();
            else
                SetUiMode();

            base.OnTextChanged(e);
        }
    }

    protected override void OnGotFocus(EventArgs e)
    {
        // Removes the placeholder look on focus: the italic font and color are reset and base.Text
        // is set back to the empty _text.
        if (string.IsNullOrEmpty(Text))
        {
            if (StateCommon.Content.Font != null)
            {
                Font temp = StateCommon.Content.Font;
                StateCommon.Content.Font = null;
                temp.Dispose();
            }

            if (StateCommon.Content.Color1 != Color.Empty)
            {
                StateCommon.Content.Color1 = Color.Empty;
            }

            if (base.Text != _text)
                base.Text = _text;

            SetUiMode();
        }

        base.OnGotFocus(e);
    }

    protected override void OnLostFocus(EventArgs e)
    {
        _isFocusClick = false;
        if (string.IsNullOrEmpty(Text))
            ShowDefaultText();
        base.OnLostFocus(e);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Escape is consumed only when there is text to clear. Otherwise it goes on to normal
        // processing.
        if (keyData == Keys.Escape && Text != string.Empty)
        {
            ClearText();
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    #region Private implementation

    private void HandleMouseDown(object sender, MouseEventArgs e)
    {
        // Only the first mouse down after focus selects all. Later clicks behave normally until
        // focus is lost.
        if (!_isFocusClick)
        {
            SelectAll();
            _isFocusClick = true;
        }
    }

    private void UpdateButtons()
    {
        // May get called before buttons have even been created
        if (_searchButtonSpec != null && _clearTextButtonSpec != null)
        {
            Image image = _searchButtonSpec.Image;
            _searchButtonSpec.Image = Lantevex.QuataTor.UI.Resources.Resources.GetSearchImage(_scaleFactor.Width);

            // Need to dispose of old image to prevent memory leak
            if (image != null)
                image.Dispose();

            image = _clearTextButtonSpec.Image;
            _clearTextButtonSpec.Image = Lantevex.QuataTor.UI.Resources.Resources.GetClearImage(_scaleFactor.Width);

            // Need to dispose of old image to prevent memory leak
            if (image != null)
                image.Dispose();
        }
    }

    private void UpdateFont()
    {
        Font temp = StateCommon.Content.Font;
        // The new font is assigned before the old one is disposed, so the state never refers to a
        // disposed font.
        StateCommon.Content.Font = new Font(KryptonManager.CurrentGlobalPalette.GetContentShortTextFont(PaletteContentStyle.InputControlStandalone, PaletteState.Normal, 1), FontStyle.Italic);
        StateCommon.Content.Color1 = KryptonManager.CurrentGlobalPalette.GetContentShortTextColor1(PaletteContentStyle.InputControlStandalone, PaletteState.Disabled);
        if (temp != null) temp.Dispose();
    }

    private void ShowDefaultText()
    {
        // A call to CreateHandle will not create a handle yet, so ignore initializations until the handle has been created
        if (IsHandleCreated)
        {
            UpdateFont();
            // This blocks OnTextChanged from copying the placeholder into _text. The finally
            // clears it even if the set throws.
            _inSetText = true;                    
            try
            {
                base.Text = GetDefaultText();
            }
            finally
            {
                _inSetText = false;
            }
            
            SetUiMode();
        }
    }

    private void SetUiMode()
    {
        if (IsHandleCreated)
        {
            if (_searchButtonSpec != null)
                _searchButtonSpec.Visible = string.IsNullOrEmpty(this.Text);
         
            if  (_clearTextButtonSpec != null)
                _clearTextButtonSpec.Visible = !_searchButtonSpec.Visible;                  
        }
    }

    #endregion
}
