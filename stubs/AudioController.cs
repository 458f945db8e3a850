// Stand-in for Audio Toolkit's AudioController: nothing is heard, it prints the name of what would play.
public class AudioController {
    public static void Play(string audioID) { System.Console.WriteLine("Play: " + audioID); }
    public static void PlayMusic(string audioID) { System.Console.WriteLine("PlayMusic: " + audioID); }
}
