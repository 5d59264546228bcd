/*
 * Holds callbacks a custom button viewer raises on toggle change or click.
 */
using System;

public class OperationsCustomButtonEvents
{
    public Action<bool> OnCustomToggleStateChanged;
    public Action OnCustomButtonClicked;
}
