using Frontline.Modules.ImmersiveRoom.SceneObjects;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 029, a flat object of the immersive room (SceneObject2D, here a note) in the room scene the
/// start builds: placed by this device, it is selected and locked by it, and its moves are synced.
/// </summary>
public class Part029SceneObject2DTests
{
    [Fact]
    public void ANotePlacedHere_IsLockedByThisDevice_ItsMovesAreSynced_AndAnotherSelectionReleasesIt()
    {
        var (sent, errors) = Part029RoomSceneObjectsTests.RoomScene();
        var note = new Teldazo.Data.ImmersiveRoom.TextSceneObjectData { Text = "Check the seal", ImmersiveRoomId = "room-1", WasLocallyCreated = true };
        note.Sync();
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<TextNodeSceneObject>() != null, 3000));
        Player.RunFrames(3);
        var selected = Program.Asset<Frontline.ScriptableData.Variables.ScriptableISceneObjectVariable>("Selected Scene Object");
        Assert.Same(note, selected.Value);
        Assert.Equal("device-A", (string)sent[sent.Count - 1]["EditByDeviceGuid"]);

        TextNodeSceneObject placed = Object.FindObjectOfType<TextNodeSceneObject>();
        placed.transform.localPosition += new Vector3(0f, 0.25f, 0f);
        Player.RunFrames(20);
        Assert.Equal(placed.transform.localPosition, note.LocalPosition);
        Assert.Equal(placed.transform.localPosition.y, (float)sent[sent.Count - 1]["LocalPosition"]["y"], 3);

        // Another object selected: this one lets go of its lock for the room.
        selected.Value = null;
        Assert.Null(note.EditByDeviceGuid);
        Assert.Null((string)sent[sent.Count - 1]["EditByDeviceGuid"]);
        Assert.Empty(errors);
    }
}
