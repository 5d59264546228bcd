/*
 * Callbacks for opening or closing a dropdown and for choosing one procedure.
 */
using SELVEVIK.Data;
using System;

public class VirtualRoomDropdownEvents
{
    public Action<bool> OnToggleDropdownState;
    public Action<Procedure> OnItemChosen;
}
