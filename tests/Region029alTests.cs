using System;
using System.Collections.Generic;
using System.Reflection;
using MaterialUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Region 029 A-L (029's src root files A to L): the jobs of its files in the build, run through
/// the project's own classes on the engine stand-in, the test building the scene as the login
/// scene holds it.
/// </summary>
public class Region029alTests
{
    private static void SetField(object target, string name, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    private static GameObject Child(string name, Transform parent, bool active = true)
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent, false);
        child.SetActive(active);
        return child;
    }

    /// <summary>
    /// The login scene's loading indicator: its controller, the viewer of the login states, the
    /// shared loading toast and the login UI's canvas group, as the scene wires them.
    /// </summary>
    private static (LoginSceneLoadingController controller, LoadingToastPopupViewer toast, FrontlineText toastText, CanvasGroup loginUI) NewLoginScene()
    {
        Player.Reset();
        new GameObject("EventSystem", typeof(EventSystem));
        var canvas = new GameObject("Canvas", typeof(RectTransform)).AddComponent<Canvas>();

        GameObject toastObject = Child("Loading Toast", canvas.transform, false);
        var toast = toastObject.AddComponent<LoadingToastPopupViewer>();
        var toastText = Child("Message", toastObject.transform).AddComponent<FrontlineText>();
        SetField(toast, "message", toastText);
        SetField(toast, "cancelButton", Child("Cancel", toastObject.transform).AddComponent<FrontlineButton>());
        SetField(toast, "clickBlocker", Child("Click Blocker", toastObject.transform));

        var stateViewer = Child("Login Loading", canvas.transform).AddComponent<LoginSceneLoadingViewer>();

        GameObject viewersObject = new GameObject("Viewers Manager");
        viewersObject.SetActive(false);
        var viewers = viewersObject.AddComponent<ViewersManager>();
        SetField(viewers, "prefabs", new List<Viewer>());
        SetField(viewers, "sceneViewers", new List<Viewer> { stateViewer, toast });
        viewersObject.SetActive(true);

        var loginUI = Child("Login UI", canvas.transform).AddComponent<CanvasGroup>();
        GameObject controllerObject = new GameObject("Login Loading Controller");
        controllerObject.SetActive(false);
        var controller = controllerObject.AddComponent<LoginSceneLoadingController>();
        SetField(controller, "mainUICanvasGroup", loginUI);
        controllerObject.SetActive(true);
        Player.Step();
        return (controller, toast, toastText, loginUI);
    }

    [Fact]
    public void LoginSceneShowsEachLoadingStepInTheToastAndFreesTheLoginUIOnlyWhenWaitingForTheUser()
    {
        var (controller, toast, toastText, loginUI) = NewLoginScene();

        controller.ShowCheckingForUpdatesIndicator();
        Assert.True(toast.gameObject.activeSelf);
        Assert.Equal("Checking for Updates", toastText.text);
        Assert.False(loginUI.interactable);
        Assert.False(loginUI.blocksRaycasts);

        controller.HideLoginIndicator();
        Assert.False(toast.gameObject.activeSelf);
        Assert.Equal("", toastText.text);
        Assert.True(loginUI.interactable);
        Assert.True(loginUI.blocksRaycasts);

        controller.ShowLoginIndicator();
        Assert.True(toast.gameObject.activeSelf);
        Assert.Equal("Signing in, please wait", toastText.text);
        Assert.False(loginUI.interactable);
    }

    [Fact]
    public void LoginSceneStepWaitsForAToastOnScreenAndThenDrawsOnlyTheNewestStep()
    {
        var (controller, toast, toastText, loginUI) = NewLoginScene();
        ToastManager.Show("Wrong password", 1f);
        Assert.True(ToastManager.Instance.m_IsActive);

        controller.ShowCheckingForUpdatesIndicator();
        controller.ShowGetDomainsIndicator();
        Assert.False(toast.gameObject.activeSelf);
        Assert.True(loginUI.interactable);

        Assert.True(Player.RunUntil(() => toast.gameObject.activeSelf, 200));
        Assert.False(ToastManager.Instance.m_IsActive);
        Assert.Equal("Loading Available Workspaces", toastText.text);
        Assert.False(loginUI.interactable);

        // Hiding while a draw waits cancels it: the waiting state stays.
        ToastManager.Show("Network is back", 1f);
        controller.ShowCheckingForUpdatesIndicator();
        controller.HideLoginIndicator();
        Player.RunFrames(120);
        Assert.False(toast.gameObject.activeSelf);
        Assert.True(loginUI.interactable);
    }
    [Fact]
    public void ImageRotatorTurnsAPictureAQuarterTurnEitherWay()
    {
        Player.Reset();
        var picture = new Texture2D(3, 2, TextureFormat.RGBA32, false);
        var pixels = new Color32[6];
        for (int i = 0; i < pixels.Length; i++)
        {
            pixels[i] = new Color32((byte)(i * 40), 0, 0, 255);
        }
        picture.SetPixels32(pixels);
        picture.Apply();

        Texture2D left = ImageRotator.rotateTexture(picture, true);
        Texture2D right = ImageRotator.rotateTexture(picture, false);

        Assert.Equal((2, 3), (left.width, left.height));
        Assert.Equal((2, 3), (right.width, right.height));
        // Row-major, bottom row first: the pixel at (x, y) goes to (h-1-y, x) turning left and to
        // (y, w-1-x) turning right.
        Assert.Equal(new byte[] { 120, 0, 160, 40, 200, 80 }, Array.ConvertAll(left.GetPixels32(), p => p.r));
        Assert.Equal(new byte[] { 80, 200, 40, 160, 0, 120 }, Array.ConvertAll(right.GetPixels32(), p => p.r));
    }
}
