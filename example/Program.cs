// Does the engine's part that Unity plays for the scripts: builds the three scenes in code, runs
// frames on the stand-in in stubs/ and turns typed lines into touches and keys.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        // Boots the scenes before the first command, so main is loaded and built before any line
        // is read.
        Start();
        string line;
        // Stops at the end of input, or once Application.Quit has set Engine.quit, for example
        // after tapping the exit button.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
            Run(line);
    }

    /// <summary>
    /// A scene's index is its place in this list, so main is 0, level1 is 1 and credits is 2. These
    /// are the values Application.loadedLevel reports to the scripts and the tests.
    /// </summary>
    public static void Start() => Engine.Boot(("main", MainScene), ("level1", Level1), ("credits", CreditsScene));

    // Runs the frames of one command, then one more frame with no input.
    public static void Run(string line)
    {
        string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Each word after the command is parsed with the invariant culture. A word that does not
        // parse becomes NaN, so Numbers rejects the line: "tap 10 x" gives [10, NaN], fails
        // Numbers(2) and falls through to the usage text.
        float[] number = word.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        bool Numbers(int count) => number.Length == count && !number.Any(float.IsNaN);
        string command = word.FirstOrDefault();
        // Works only for "hit" with exactly one tag. It takes the first collider on an active
        // object whose tag matches, so an unknown tag gives null and the line ends at the usage
        // text.
        GameObject other = command == "hit" && word.Length == 2 ? Object.FindObjectsOfType<Collider>().Select(c => c.gameObject).FirstOrDefault(o => o.tag == word[1]) : null;

        if (command == "wait" && Numbers(1))
        {
            // Runs round(S / 0.02) frames, plus the trailing frame: "wait 3" is 150 frames, then
            // one more.
            for (int i = 0; i < Math.Round(number[0] / Engine.step); i++)
                Engine.Frame();
        }
        else if (command == "tap" && Numbers(2))
        {
            // One tap is three frames at the same point, so scripts see it begin, be held and end.
            foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Stationary, TouchPhase.Ended })
                Engine.Frame(null, new Touch(phase, new Vector2(number[0], number[1])));
        }
        else if (command == "swipe" && Numbers(4))
        {
            // A swipe is just two frames: it begins at the first point and ends at the second,
            // with no frames in between.
            Engine.Frame(null, new Touch(TouchPhase.Began, new Vector2(number[0], number[1])));
            Engine.Frame(null, new Touch(TouchPhase.Ended, new Vector2(number[2], number[3])));
        }
        else if (command == "key" && word.Length == 2 && Enum.TryParse(word[1], out KeyCode key))
        {
            Engine.Frame(key);
        }
        else if (other != null)
        {
            // Queues each active, non-kinematic card against the tagged object. Held cards are
            // kinematic and are skipped. The trailing frame's physics step delivers the
            // collisions.
            foreach (Card card in Object.FindObjectsOfType<Card>())
                if (card.rigidbody != null && !card.rigidbody.isKinematic)
                    Engine.collisions.Add((card.rigidbody, other));
        }
        else if (command == "show")
        {
            // The screen lines come from the last frame's OnGUI pass, printed before the
            // renderers.
            Engine.screen.ForEach(Console.WriteLine);
            foreach (Renderer shown in Object.FindObjectsOfType<Renderer>())
                Console.WriteLine($"{shown.gameObject.name} at {shown.transform.position} z {shown.transform.rotation.eulerAngles.z} {shown.material?.name} {shown.material?.mainTexture?.name}".TrimEnd());
        }
        else
        {
            Console.WriteLine("commands: wait S, tap X Y, swipe X1 Y1 X2 Y2, key Escape, key Menu, hit TAG, show");
            // Leaves without the trailing frame, so a line that is not understood lets no time
            // pass.
            return;
        }
        Engine.Frame();
    }

    static void MainScene()
    {
        GameObject settings = new GameObject("Settings");
        // The Settings object is built inactive, so FindObjectsOfType skips it and its script
        // never wakes. It serves only as the prefab handed to MainMenu.
        settings.AddComponent<Settings>().soundLoop = Child(settings, "soundLoop").AddComponent<AudioSource>();
        settings.SetActive(false);
        Art(new GameObject("MainMenu").AddComponent<MainMenu>()).settingsPrefab = settings;
    }

    static void Level1()
    {
        GameObject card = new GameObject("card");
        Card cardScript = card.AddComponent<Card>();
        cardScript.materials = Enumerable.Range(0, 3).Select(i => new Material { name = "materials" + i }).ToArray();
        cardScript.textures = Enumerable.Range(0, 4).Select(i => new Texture2D { name = "textures" + i }).ToArray();
        // The card starts kinematic and inactive. It is the template given to the player script as
        // card, and while inactive its own scripts do not run.
        card.AddComponent<Rigidbody>().isKinematic = true;
        card.AddComponent<Collider>();
        Child(card, "top").AddComponent<Renderer>();
        card.SetActive(false);

        PlayerController player = Art(new GameObject("Player").AddComponent<PlayerController>());
        player.card = card;
        player.position = new GameObject("spawn").transform;
        player.arrow = new GameObject("arrow");
        player.arrow.AddComponent<Renderer>();
        player.force = 300;

        GameObject hat = new GameObject("topHat");
        hat.AddComponent<Renderer>();
        hat.transform.position = new Vector3(0.05553746f, 1.082917f, -1.5f);
        GameObject innerHat = Child(hat, "innerHat");
        // The tag is what "hit InnerHat" searches for, and the collider is what makes the object
        // findable.
        innerHat.tag = "InnerHat";
        innerHat.AddComponent<Collider>();

        Score score = Art(new GameObject("Score").AddComponent<Score>());
        score.scoreSound = Child(score.gameObject, "scoreSound").AddComponent<AudioSource>();
        score.topHat = hat;

        // The floor's collider and its Floor tag make it the target of "hit Floor".
        new GameObject("floor") { tag = "Floor" }.AddComponent<Collider>();
    }

    static void CreditsScene() => Art(new GameObject("Credits").AddComponent<Credits>());

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    // Fills the script's textures and font with blank placeholders named after their fields.
    static T Art<T>(T script) where T : MonoBehaviour
    {
        // GetFields() returns only public fields, so only public Texture2D and Font fields are
        // filled.
        foreach (var field in typeof(T).GetFields().Where(f => f.FieldType == typeof(Texture2D) || f.FieldType == typeof(Font)))
        {
            // Activator needs a parameterless constructor, which the stub's Texture2D and Font
            // have.
            var art = (Object)Activator.CreateInstance(field.FieldType);
            art.name = field.Name;
            field.SetValue(script, art);
        }
        return script;
    }
}
