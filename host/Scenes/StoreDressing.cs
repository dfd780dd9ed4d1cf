// Part of the store scene "Victoria": the scene dressing. A sale sign that turns to the camera, a poster wall
// sorted by height, the wallpaper and a rug of random colour, the blur camera (Space), the main camera's
// Cinemachine brain (the cutscenes' camera track binds it by name) and a camera switch at the back room door, with
// the back room's floor behind it.
using Cinemachine;
using UnityEngine;
using static ScenePart;

public static class StoreDressing
{
    public static void Build(StoreScene store)
    {
        Camera mainCamera = store.Level.MainCamera;
        mainCamera.gameObject.AddComponent<CinemachineBrain>();

        // The sale sign hangs in front of its post on the side that faces the camera (Target empty: Camera.main).
        GameObject post = Part("SaleSignPost", null, new Vector3(-4, 2.5f, 3));
        Part("SaleSign", null, new Vector3(-4, 2.5f, 2.6f)).AddComponent<Billboard>().AnchorPoint = post;

        // A world-space canvas of posters; the sorter draws the lower ones on top.
        GameObject wall = Part("PosterWall", null, new Vector3(-1, 2, 4.9f), typeof(RectTransform), typeof(Canvas), typeof(CanvasChildSorter));
        wall.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        float[] heights = { 0, 80, 40 };
        for (int i = 0; i < heights.Length; i++)
            Part("Poster" + (i + 1), wall.transform, Vector3.zero, typeof(RectTransform), typeof(UnityEngine.UI.Image)).GetComponent<RectTransform>().anchoredPosition = new Vector2(i * 120, heights[i]);

        // The walls share the plain material; the wallpaper item gives each its own copy with the wallpaper.
        var plain = new Material { name = "wall_plain" };
        var wallpaper = new GameObject("Wallpaper").AddComponent<ChangeTextureItem>();
        wallpaper.Objects = new[] { Surface("WallBack", new Vector3(0, 2, 5), plain), Surface("WallLeft", new Vector3(-7, 2, 0), plain) };
        wallpaper.Texture = new Texture2D { name = "wallpaper_victoria" };

        var randomizer = new GameObject("RugRandomizer").AddComponent<TextureRandomizer>();
        randomizer.Sets = new[]
        {
            new TextureRandomizerSet { TargetObject = Surface("Rug", new Vector3(0, 0.01f, -1), new Material { name = "rug" }),
                Textures = new[] { new Texture2D { name = "rug_red" }, new Texture2D { name = "rug_blue" }, new Texture2D { name = "rug_green" } } },
        };

        // Renders on demand only (disabled), so Camera.main stays the main camera.
        var blur = new GameObject("BlurCamera", typeof(Camera), typeof(BlurCamera));
        blur.GetComponent<Camera>().enabled = false;
        store.Level.BlurCamera = blur.GetComponent<Camera>();

        // The hero's feet are what the back room door's trigger feels; stepping through sets the brain's solo camera.
        BoxCollider feet = store.Hero.gameObject.AddComponent<BoxCollider>();
        feet.center = new Vector3(0, 0.1f, 0);
        feet.size = new Vector3(0.5f, 0.2f, 0.5f);
        GameObject backroomCamera = Part("BackroomCamera", null, new Vector3(-5, 3, 2));
        backroomCamera.transform.rotation = Quaternion.Euler(30, 0, 0);
        GameObject door = Part("BackroomDoor", null, new Vector3(-5, 1, 6));
        door.AddComponent<BoxCollider>().size = new Vector3(1.5f, 2, 1);
        var trigger = door.AddComponent<CameraSwitchTrigger>();
        trigger.VirtualCamera = backroomCamera.AddComponent<CinemachineVirtualCamera>();
        trigger.SwitchObject = store.Hero.gameObject;
        // Where no shift runs (the story scene), a tap on the floor walks the hero there: from the hero's spot to
        // the back room's floor the way leads through the door.
        GameObject backroomFloor = Part("BackroomFloor", null, new Vector3(-7, 0, 7.8f));
        BoxCollider floor = backroomFloor.AddComponent<BoxCollider>();
        floor.center = new Vector3(0, -0.05f, 0);
        floor.size = new Vector3(3, 0.1f, 3);
    }

    static GameObject Surface(string name, Vector3 position, Material material)
    {
        GameObject go = Part(name, null, position);
        go.AddComponent<Renderer>().material = material;
        return go;
    }
}
