/*
 * Stand-in for ScreenCaptureLib.dll, the native capture and streaming library, which is not here.
 * It exports the functions that the program calls and keeps what it is given; nothing is
 * captured or sent, and no phone ever connects.
 */
#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#define CALL __stdcall
#else
#define EXPORT
#define CALL
#endif

typedef void (CALL *ConnectedCallback)(int connected);

static ConnectedCallback connectedCallback;
static int quality;
static int captureMonitor;
static int directMode;
static float distortionCoefs[4];
static float geometryCoefs[4] = { 0.0f, 0.0f, 1.0f, 1.0f };

/* 1: this system can run the server. */
EXPORT int CALL ServerCanRun(void)
{
    return 1;
}

EXPORT int CALL InitServer(ConnectedCallback connected)
{
    connectedCallback = connected;
    return 1;
}

EXPORT void CALL DoneServer(void)
{
    connectedCallback = 0;
}

EXPORT void CALL ChangeQuality(int value)
{
    quality = value;
}

EXPORT int CALL GetQuality(void)
{
    return quality;
}

/* No client is ever connected, so there is nobody to drop. */
EXPORT void CALL DisconnectAllClients(void)
{
}

/* 0: Turbo JPEG, the only encoder here. */
EXPORT int CALL GetEncoderType(void)
{
    return 0;
}

EXPORT void CALL SetCaptureMonitor(int monitor)
{
    captureMonitor = monitor;
}

EXPORT void CALL SetDirectMode(int mode)
{
    directMode = mode;
}

EXPORT void CALL SetDistortionCorrectionCoefs(float kx1, float ky1, float kx2, float ky2)
{
    distortionCoefs[0] = kx1;
    distortionCoefs[1] = ky1;
    distortionCoefs[2] = kx2;
    distortionCoefs[3] = ky2;
}

EXPORT void CALL SetGeometryCorrectionCoefs(float deltaX, float deltaY, float scaleX, float scaleY)
{
    geometryCoefs[0] = deltaX;
    geometryCoefs[1] = deltaY;
    geometryCoefs[2] = scaleX;
    geometryCoefs[3] = scaleY;
}

/* No phone is connected: zeros, which the program skips when it saves them. */
EXPORT int CALL GetConnectedDevicePhisicalProperties(unsigned int *cx, unsigned int *cy, float *xdpi, float *ydpi)
{
    *cx = 0;
    *cy = 0;
    *xdpi = 0.0f;
    *ydpi = 0.0f;
    return 0;
}
