/*
 * Stand-in for InputServer.dll, the native head-tracking input server, which is not here.
 * It keeps the tracking settings that the program sends; no head movement is turned into input.
 */
#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#define CALL __cdecl
#else
#define EXPORT
#define CALL
#endif

static int trackingSettings[11];

EXPORT void CALL SetTrackingSettings(int trackVideo, int controller,
    int yawSensitivity, int yawOffset, int invertYaw,
    int pitchSensitivity, int pitchOffset, int invertPitch,
    int rollSensitivity, int rollOffset, int invertRoll)
{
    int values[11] = { trackVideo, controller, yawSensitivity, yawOffset, invertYaw,
        pitchSensitivity, pitchOffset, invertPitch, rollSensitivity, rollOffset, invertRoll };
    int i;
    for (i = 0; i < 11; i++)
    {
        trackingSettings[i] = values[i];
    }
}
