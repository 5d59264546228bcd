/*
 * Query body carrying one start date for support room lookups.
 */
using System;

public class SupportRoomsDateQueryData
{
    public DateTime StartDate;

}
