// Cutscenes (LevelAnimation timelines), scripted task animations (TaskAnimation from JSON), the store's dressing and the
// story scene's free walk.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Cinemachine;
using SimpleJSON;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Seven of the ten facts end with TestGame.AssertNoErrors; the task-tree, save/load and
/// camera-rotation facts do not.
/// </summary>
public class CutsceneTests
{
    // Updates the TaskAnimation each frame, as the script that starts one would.
    public class TaskAnimationRunner : MonoBehaviour { public TaskAnimation Animation; void Update() { Animation.Update(); } }

    /// <summary>
    /// [CallerFilePath] is filled in where DataFile is called, so the path is the folder of this
    /// source file plus Data, not the working directory: DataFile("StageAnimation.json") gives that
    /// folder's Data/StageAnimation.json.
    /// </summary>
    static string DataFile(string name, [CallerFilePath] string source = "") { return Path.Combine(Path.GetDirectoryName(source), "Data", name); }

    /// <summary>
    /// Gives null while no MessageBalloon(Clone) exists, so a WaitUntil that compares it with a
    /// line keeps waiting until the balloon shows that line.
    /// </summary>
    static string Balloon() { return TestGame.Find("MessageBalloon(Clone)")?.GetComponentInChildren<Text>().text; }

    /// <summary>
    /// Waits, with a limit of 10, for the TapToContinue object to exist before tapping it, so
    /// callers can tap right after a balloon changes.
    /// </summary>
    static void TapToContinue()
    {
        TestGame.WaitUntil(() => TestGame.Find("TapToContinue") != null, 10);
        TestGame.Tap("TapToContinue");
    }

    // The extra scene that the task animation file names: an actor (animator, face) and the helper's clip.
    static void BuildStage()
    {
        // The "Wave" clip is 0.5 long; the PlayAnimationTask fact expects its wait to last at
        // least that much real time.
        new GameObject("Stage", typeof(TaskAnimationHelper)).GetComponent<TaskAnimationHelper>().AnimationClips.Add(new AnimationClip { name = "Wave", length = 0.5f });
        // Presenter starts at (2, 0, -2); the stage animation fact expects (0, 0, -2) by the time
        // its balloon shows.
        var actor = new GameObject("Presenter", typeof(NavMeshAgent), typeof(Animator), typeof(SkinnedMeshRenderer));
        actor.transform.position = new Vector3(2, 0, -2);
        // Two states: Idle, and Animation, which the CustomAnimation trigger enters.
        actor.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { states = {
            new AnimatorControllerState { name = "Idle" },
            new AnimatorControllerState { name = "Animation", trigger = "CustomAnimation", clip = new AnimationClip { name = "CustomAnimation" } } } };
        // Blend shape indices follow this list, Blink 0 and Smile 1, so GetBlendShapeWeight(1)
        // reads Smile; a name not in it, such as Frown, is not on the face.
        actor.GetComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { blendShapeNames = { "Blink", "Smile" } };
        // Character.Face points at the same renderer, so ChangeFaceExpression and face expression
        // tasks work on this mesh.
        actor.AddComponent<Character>().Face = actor.GetComponent<SkinnedMeshRenderer>();
    }

    [Fact]
    public void IntroOfANewProfilePlaysToItsEndAndHandsBackToTheStore()
    {
        TestGame.Start();
        TestGame.WaitUntil(() => Balloon() == "Welcome to Victoria, your very own store!", 15);
        var director = TestGame.Find("IntroAnimation(Clone)").GetComponent<PlayableDirector>();
        Assert.False(Hero.Current.gameObject.activeSelf);
        TestGame.WaitUntil(() => TestGame.Find("TapToContinue") != null, 5);
        // Camera track bound by name: the brain on "Main Camera" follows the shot's virtual camera.
        Assert.Equal(TestGame.Find("IntroAnimation(Clone)/IntroCamera").transform.position, Level.Current.MainCamera.transform.position);
        // director.time is read once the tap prompt is up and must be unchanged after waiting 3,
        // so the timeline holds at the prompt instead of running on.
        double held = director.time;
        TestGame.Wait(3);
        Assert.Equal(held, director.time);
        TestGame.Tap("TapToContinue");
        TestGame.WaitUntil(() => Balloon() == "Customers are on their way. Let's get the store ready!", 5);
        TapToContinue();
        TestGame.WaitUntil(() => Level.Current.GetGameState() == GameState.FreeWalk, 5);
        Assert.Null(TestGame.Find("IntroAnimation(Clone)"));
        Assert.True(Hero.Current.gameObject.activeSelf);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void StoryAnimationInAStoryScenePlaysAndHandsBackToTheMap()
    {
        TestGame.EnterStore();
        // The first message of storyline 0 that has a StoryAnimation; the fact expects it to open
        // VictoriaStory and, after two balloons, hand over to MapScene.
        StoryMessage visit = StoryDatabase.GetDatabase().Storylines[0].Messages.First(m => m.StoryAnimation != null);
        Game.Current.LoadAnimationScene(visit.SceneToGo, visit.StoryAnimation, false);
        TestGame.WaitUntil(() => Balloon() == "Look, the new collection just came in!", 10);
        Assert.Equal("VictoriaStory", SceneManager.GetActiveScene().name);
        TapToContinue();
        TestGame.WaitUntil(() => Balloon() == "It's beautiful! The customers will love it.", 5);
        TapToContinue();
        TestGame.WaitForScene("MapScene");
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void HeroWalksWhereTheFloorIsTappedInTheStorySceneAndThroughTheBackRoomDoor()
    {
        TestGame.Start("VictoriaStory");
        TestGame.WaitUntil(() => Level.Current.GetGameState() == GameState.FreeWalk, 5);
        // The story scene's free walk has no StartShiftButton; a tap on BackroomFloor walks the
        // hero there (within 0.1, limit 15) and makes BackroomCamera the solo camera.
        Assert.Null(TestGame.Find("StartShiftButton"));
        Transform floor = TestGame.Find("BackroomFloor").transform;
        TestGame.Tap("BackroomFloor");
        TestGame.WaitUntil(() => Vector3.Distance(Hero.Current.transform.position, floor.position) < 0.1f, 15);
        Assert.Equal("BackroomCamera", CinemachineBrain.SoloCamera.Name);
        Assert.Equal(TestGame.Find("BackroomCamera").transform.position, Camera.main.transform.position);
        // SoloCamera is static on CinemachineBrain, so it is set back to null; left set, it would
        // carry into later facts run in the same process.
        CinemachineBrain.SoloCamera = null;
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TaskAnimationFileRunsToItsFinishTaskAfterLoadingItsStage()
    {
        TestGame.EnterStore();
        // The AnimationStage builder is registered before the TaskAnimation is built, since the
        // file names that scene and the animation loads it.
        EngineHost.RegisterScene("AnimationStage", BuildStage);
        var animation = new TaskAnimation(DataFile("StageAnimation.json"));
        animation.Start();
        new GameObject("Runner").AddComponent<TaskAnimationRunner>().Animation = animation;
        TestGame.WaitUntil(() => Balloon() == "Welcome to the show!", 10);
        GameObject presenter = GameObject.Find("Presenter");
        Assert.Equal(new Vector3(0, 0, -2), presenter.transform.position);
        Assert.Equal(100f, presenter.GetComponent<SkinnedMeshRenderer>().GetBlendShapeWeight(1));
        Assert.NotNull(TestGame.Find("StarBurst(Clone)"));
        // The animation holds at the balloon: it finishes only after TapToContinue is tapped, and
        // the final scale (0.5, 0.5, 0.5) is checked after that.
        Assert.False(animation.IsFinished());
        TestGame.Wait(0.5f);
        TestGame.Tap("TapToContinue");
        TestGame.WaitUntil(() => animation.IsFinished(), 5);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), presenter.transform.localScale);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void TaskStartsWhenAllItsParentsHaveFinished()
    {
        TestGame.EnterStore();
        // root 0.1 with children quick 0.1 and slow 1; join (0) is added to both, so it has two
        // parents.
        var root = new WaitTask(0.1f);
        var quick = root.AddChild(new WaitTask(0.1f));
        var slow = root.AddChild(new WaitTask(1f));
        var join = quick.AddChild(new WaitTask(0f));
        slow.AddChild(join);
        root.Start();
        // No runner drives these tasks, so each WaitUntil poll calls root.Update with the current
        // frame number itself.
        TestGame.WaitUntil(() => { root.Update(Time.frameCount); return quick.IsFinished(); });
        // quick has finished but slow, join's other parent, has not, so join must not have
        // started.
        Assert.False(join.IsStarted());
        TestGame.WaitUntil(() => { root.Update(Time.frameCount); return slow.IsFinished(); });
        // join takes no time, so it is already finished once slow finishes, and the whole tree
        // reports finished.
        Assert.True(join.IsFinished());
        Assert.True(root.IsTreeFinished());
    }

    [Fact]
    public void EachTaskKindSavesWhatItLoads()
    {
        EnterStoreWithStage();
        foreach (JSONNode node in JSONNode.LoadFromFile(DataFile("StageAnimation.json"))["tasks"].Children)
        {
            // Tasks without an object taskData are loaded from an empty object.
            JSONObject data = node["taskData"].IsObject ? node["taskData"].AsObject : new JSONObject();
            JSONObject saved = SaveLoaded(node["class"], data);
            foreach (System.Collections.Generic.KeyValuePair<string, JSONNode> pair in data)
                Assert.Equal(node["class"] + pair.Value.ToString(), node["class"] + saved[pair.Key].ToString());
            // Saving what was saved and reloaded must give the same text, so keys a task adds on
            // save also survive a round trip.
            Assert.Equal(saved.ToString(), SaveLoaded(node["class"], saved).ToString());
        }
    }

    [Fact]
    public void LoadedTasksFinishWithoutTheirTargetOrClipAndWaitForTheirClipToPlay()
    {
        EnterStoreWithStage();
        // A face without the expression keeps its own; tasks whose target or clip is not found finish at once.
        Assert.False(GameObject.Find("Presenter").GetComponent<Character>().ChangeFaceExpression("Frown"));
        Task[] lost = { Loaded("DirectionTask", "{'target':'Nobody','useAngles':false,'direction':4,'speed':0.5}"),
            Loaded("FaceExpressionTask", "{'target':'Nobody','expression':'Smile','amount':100,'speed':0.5,'ease':{'keys':[]}}"),
            Loaded("PlayAnimationTask", "{'target':'Presenter','clip':'Nobody'}") };
        // A single Start and Update is enough for each of these to finish.
        foreach (Task task in lost) { task.Start(); task.Update(Time.frameCount); }
        Assert.All(lost, task => Assert.True(task.IsFinished()));
        // A clip's task waits for the animator to enter the clip's state (a frame later) and leave it.
        Task wave = Loaded("PlayAnimationTask", "{'target':'Presenter','clip':'Wave'}");
        wave.Start();
        wave.Update(Time.frameCount);
        // Wave exists on the stage, so its task is still running after the first Update.
        Assert.False(wave.IsFinished());
        float start = Time.realtimeSinceStartup;
        TestGame.WaitUntil(() => { wave.Update(Time.frameCount); return wave.IsFinished(); }, 2);
        // The clip is 0.5 long, so at least 0.5 of real time passes before the task finishes.
        Assert.True(Time.realtimeSinceStartup - start >= 0.5f);
        TestGame.AssertNoErrors();
    }

    /// <summary>
    /// Loads the stage additively so the store scene stays; callers look up Presenter right after
    /// this returns.
    /// </summary>
    static void EnterStoreWithStage()
    {
        TestGame.EnterStore();
        EngineHost.RegisterScene("AnimationStage", BuildStage);
        SceneManager.LoadScene("AnimationStage", LoadSceneMode.Additive);
        TestGame.Wait(0);
    }

    /// <summary>
    /// Single quotes are swapped for double quotes so the JSON can be written inline without
    /// escapes; an apostrophe inside a value is swapped too.
    /// </summary>
    static Task Loaded(string taskClass, string json) { return Loaded(taskClass, JSON.Parse(json.Replace('\'', '"')).AsObject); }

    static Task Loaded(string taskClass, JSONObject data)
    {
        // The class is looked up by its bare name in the assembly that declares Task; a name not
        // found there gives null, and Activator.CreateInstance then throws ArgumentNullException.
        // The class needs a public parameterless constructor.
        var task = (Task)Activator.CreateInstance(typeof(Task).Assembly.GetType(taskClass));
        task.LoadFromJSON(data);
        return task;
    }

    [Fact]
    public void CameraFacingStraightUpTakesItsHeadingFromBelow()
    {
        // A camera turned straight up from facing forward: a target ahead is below it, at heading 0.
        Vector2 rotation = Cinemachine.Utility.UnityQuaternionExtensions.GetCameraRotationToTarget(Quaternion.Euler(-90, 0, 0), Vector3.forward, Vector3.up);
        // Both angles are compared to three decimal places: heading 0, pitch 90.
        Assert.Equal(0f, rotation.y, 3);
        Assert.Equal(90f, rotation.x, 3);
    }

    /// <summary>
    /// Saves into a fresh object, so the result holds only what SaveToJSON writes.
    /// </summary>
    static JSONObject SaveLoaded(string taskClass, JSONObject data)
    {
        var saved = new JSONObject();
        Loaded(taskClass, data).SaveToJSON(saved);
        return saved;
    }

    [Fact]
    public void BlurCameraBlursTheFarSceneOnSpace()
    {
        TestGame.EnterStore();
        Assert.Null(TestGame.Find("BlurCanvas"));
        EngineHost.SetKeyDown(KeyCode.Space);
        TestGame.Wait(0);
        // After Space and one Wait(0), BlurCanvas exists with a RawImage whose texture is 576 wide
        // and fully opaque in its first pixel.
        var image = TestGame.Find("BlurCanvas/BlurImage").GetComponent<RawImage>();
        Assert.Equal(576, image.texture.width);
        Assert.Equal(1f, ((Texture2D)image.texture).GetPixels()[0].a);
        // The blur camera starts at 13 and the main camera ends at 13.1, an overlap of 0.1, so the
        // blur camera draws the scene beyond the main camera's reach.
        Assert.Equal(13f, Level.Current.BlurCamera.nearClipPlane);
        Assert.Equal(13.1f, Level.Current.MainCamera.farClipPlane);
        TestGame.AssertNoErrors();
    }

    [Fact]
    public void StoreDressingFollowsTheCameraSortsTexturesAndSwitchesCameras()
    {
        TestGame.EnterStore();
        Transform sign = TestGame.Find("SaleSign").transform, post = TestGame.Find("SaleSignPost").transform, camera = Camera.main.transform;
        // The sign is 0.4 from its post to three decimal places and turned toward the camera
        // within 1 degree: LookRotation(camera - sign) faces from the sign to the camera.
        Assert.Equal(0.4f, Vector3.Distance(sign.position, post.position), 3);
        Assert.True(Quaternion.Angle(Quaternion.LookRotation(camera.position - sign.position), sign.rotation) < 1f);
        // The first three PosterWall children must come in the order Poster2, Poster3, Poster1.
        Assert.Equal(new[] { "Poster2", "Poster3", "Poster1" }, Enumerable.Range(0, 3).Select(i => TestGame.Find("PosterWall").transform.GetChild(i).name));
        Material back = TestGame.Find("WallBack").GetComponent<Renderer>().material, left = TestGame.Find("WallLeft").GetComponent<Renderer>().material;
        // The two walls have separate material instances, both showing wallpaper_victoria.
        Assert.NotSame(back, left);
        Assert.All(new[] { back, left }, m => Assert.Equal("wallpaper_victoria", m.mainTexture.name));
        Assert.StartsWith("rug_", TestGame.Find("Rug").GetComponent<Renderer>().material.mainTexture.name);
        // The hero steps through the back room door: the brain follows the solo camera.
        Hero.Current.AddTask(new WalkToTask(Hero.Current.gameObject, TestGame.Find("BackroomDoor").transform.position), true);
        TestGame.WaitUntil(() => CinemachineBrain.SoloCamera != null && CinemachineBrain.SoloCamera.Name == "BackroomCamera", 10);
        TestGame.Wait(0);
        Assert.Equal(TestGame.Find("BackroomCamera").transform.position, camera.position);
        CinemachineBrain.SoloCamera = null;
        TestGame.AssertNoErrors();
    }
}
