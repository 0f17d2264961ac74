/*
 * Runs the title scene with no entitlement grant. Background music plays at about half volume, and
 * the single mouse carries a cake on its head and the camera rig on its pivot. The mouse moves
 * relative to the table, and the English logo shows. The failed entitlement check then shows its
 * message, logs an error and blocks leaving the title.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("scene")]
public class TitleTests
{
    [Fact]
    public void TitleRunsAndStopsAtTheRefusedEntitlement()
    {
        Play.Start();
        Play.Seconds(0.5f);
        var bgm = Play.Get<BGMManager>("BGMManager");
        Assert.True(bgm.bgms[0].isPlaying && bgm.bgms[0].source.volume > 0.4f && bgm.bgms[0].source.volume < 0.6f);

        var mice = Play.Manager.GetComponent<MouseManager>();
        MouseManager.MouseData mouse = Assert.Single(mice.mouseList);
        Assert.Same(mouse.head, mice.cakeList[0].obj.transform.parent);
        Assert.Same(mouse.pivot.transform, GameObject.Find("CameraRig").transform.parent);
        Assert.NotEmpty(Play.Get<Effect2>("EffectManager").effect2List);
        // Measured in table-local space, so only the mouse's own movement counts.
        Vector3 before = MouseManager.table.transform.InverseTransformPoint(mouse.obj.transform.position);
        Play.Seconds(0.5f);
        Vector3 after = MouseManager.table.transform.InverseTransformPoint(mouse.obj.transform.position);
        Assert.True(Vector3.Distance(before, after) > 0.05f);
        Assert.True(GameObject.Find("Logo/en") != null && GameObject.Find("Logo/ko") == null);

        Assert.Equal("OCULUS ENTITLEMENT CHECK FAILED.", Play.Get<Text>("Logo/Canvas/Text").text);
        Assert.Contains(Play.Log, l => l.type == LogType.Error);
        Input.PressKey(KeyCode.Space);
        Play.Seconds(1.5f);
        Assert.Equal(Scene.title, SceneManager.scene);
        Play.NoExceptions();
    }
}
