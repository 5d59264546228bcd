/*
 * Gives the VR procedure UI the same Init, SetForGuest and SetForHost calls as the other groups,
 * but each body is empty, so they change nothing.
 */
using System;
using DG.Tweening;
using SELVEVIK.RuntimeManagment.Managers;
using SELVEVIK.Managers.Panelmanager;
using SELVEVIK.Tools;
using Microsoft.MixedReality.Toolkit.UI;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class VTRProceduresVRUIPermissions : VTRDataPermisision
{
    public void Init()
    {
        
    }

    public void SetForGuest()
    {
       
    }

    public void SetForHost()
    {
        
    }
}
