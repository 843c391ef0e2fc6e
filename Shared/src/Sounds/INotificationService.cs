/*
 * Plays an AlertSound or a tone file, alone or with vibration, sets and reads a float volume, and
 * starts or stops a silent player.
 */
namespace Shared.Sounds
{
    public interface INotificationService
    {
        void Cancel(int ID);

        int PlayTone(AlertSound sound, int repeat = 1);

        int PlayTone(string toneFile, int repeat = 1);

        int PlayToneAndVibrate(AlertSound tone, int repeat, int vibrate = 200);

        int PlayToneAndVibrate(string toneFile, int repeat, int vibrate = 200);

        int Vibrate(int repeat = 1, int vibrate = 200);

        int SetVolume(float volume);

        float Volume();

        void StartSilentPlayer();

        void StopSilentPlayer();
    }
}   
