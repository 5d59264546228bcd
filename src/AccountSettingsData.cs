/*
 * Empty settings category for the account page; it declares no fields of its own.
 */
using System;

[Serializable]
public class AccountSettingsData : CategorySettingsData
{
}
