/*
 * Checks KTCamera in the game scene. It covers the Camera button switching between back and top
 * views, a drag turning the camera round the player at a fixed distance before it settles back,
 * the end camera circling the player and the ragdoll camera following. Each test enters the game
 * from the menu and reads the camera's transform after waiting game time.
 */
using UnityEngine;
using Xunit;
using static Play;

public class CameraTests
{
    [Fact]
    public void TheCameraSwitchesBetweenBackAndTopView()
    {
        NewInstall();
        Start("WildPlay");
        Intro();
        KTCamera cam = Find<KTCamera>();
        Click("Camera");
        Wait(1.5f);
        // After 1.5 s the move to the top view has finished, so position and angles equal the top
        // targets exactly.
        Assert.Equal((cam.topTargetPos, cam.topTargetRotation), (cam.transform.localPosition, cam.transform.localEulerAngles));
        Click("Camera");
        Wait(1.5f);
        Assert.Equal((cam.targetPos, cam.targetRotation), (cam.transform.localPosition, cam.transform.localEulerAngles));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ADragTurnsTheCameraRoundThePlayerAndItSettlesBack(bool android)
    {
        NewInstall(android ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer);
        Start("WildPlay");
        Intro();
        Wait(android ? 4f : 0f);
        KTCamera cam = Find<KTCamera>();
        float reach = Vector3.Distance(cam.transform.position, cam.target.position);
        // The Mouse X axis alone moves nothing: with no held button or touch, the camera stays at
        // targetPos.
        Input.SetAxis("Mouse X", 1f);
        Wait(0.3f);
        Assert.Equal(cam.targetPos, cam.transform.localPosition);
        // Android turns by a touch delta, and other platforms by the held mouse button together
        // with the axis; both swing local x into -8..-4 within half a second.
        if (android) Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(10f, 0f) });
        else Input.SetMouseButton(0, true);
        Wait(0.5f);
        Assert.InRange(cam.transform.localPosition.x, -8f, -4f);
        // The distance to the target stays within 0.01 of the start, so the swing is a turn about
        // the player.
        Assert.InRange(Vector3.Distance(cam.transform.position, cam.target.position), reach - 0.01f, reach + 0.01f);
        Input.SetMouseButton(0, false);
        Input.SetTouches();
        // Once the drag ends, three seconds bring the camera back to within 0.1 of targetPos.
        Wait(3f);
        Assert.True(Vector3.Distance(cam.targetPos, cam.transform.localPosition) < 0.1f);
    }

    [Fact]
    public void TheEndCameraCirclesThePlayerAndTheRagdollCameraFollows()
    {
        NewInstall();
        Start("WildPlay");
        Intro();
        KTCamera cam = Find<KTCamera>();
        float reach = Vector3.Distance(cam.transform.position, cam.target.position);
        cam.RotateEndCamera();
        Wait(1f);
        Assert.InRange(cam.transform.localPosition.x, 4f, 5f);
        Assert.InRange(Vector3.Distance(cam.transform.position, cam.target.position), reach - 0.01f, reach + 0.01f);

        Load("GamePlayScene");
        Intro();
        cam = Find<KTCamera>();
        Transform ragdoll = GameController.SharedController().player.model.transform;
        cam.SetupForRagdoll(ragdoll);
        // The offset taken before the ragdoll moves must hold exactly 0.1 s later, with the camera
        // facing the ragdoll.
        Vector3 offset = cam.transform.position - ragdoll.position;
        ragdoll.position += new Vector3(6f, 0f, 3f);
        Wait(0.1f);
        Assert.Equal(ragdoll.position + offset, cam.transform.position);
        Assert.True(Vector3.Distance(cam.transform.forward, (ragdoll.position - cam.transform.position).normalized) < 0.01f);
    }
}
