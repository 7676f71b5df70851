/*
 * Event arguments carrying one boolean, fixed by the constructor and read through GetFlag.
 */
using System;

internal sealed class FlagEventArgs : EventArgs
{
    private bool _flag;

    public FlagEventArgs(bool flag)
    {
        SetFlag(flag);
    }

    public bool GetFlag()
    {
        return _flag;
    }

    protected void SetFlag(bool flag)
    {
        _flag = flag;
    }
}
