/*
 * Stand-in for the PLC controller library tunnelPlc.dll, whose controller and PLC are a device
 * that is not here. Each opened handle is a PLC kept in memory: its M coils and data registers.
 * Coils: M0 auto mode, M1 door open, M2 shield, M3 barcode mode, M4 traffic mode, M5 test mode,
 * M6 non-closed mode, M7/M8 section A forward/back, M9/M10 section B forward/back, M11 weigh
 * mode, M12 section B rollback, M13/M14 section C forward/back.
 */
#include <ctype.h>
#include <stdlib.h>
#include <string.h>

enum { RTN_OK = 0, RTN_ParamError = 2, RTN_NotSupported = 3, RTN_ParamOutOfRange = 7,
       RTN_ResourceError = 10, RTN_ConnectionClosed = 15 };
enum { MITSUBISHI = 0, SIEMENS = 1, MITSUBISHI_FX5U = 4 };
enum { MAX_PLCS = 1024, MAX_COILS = 160, MAX_DATA = 1024 };

typedef struct {
    char RawData[161];
    int AutoMode, OpenDoor, Shield, ScanCodeFailed, G[8];
    int FrontDoorUp, FrontDoorDown, RearDoorUp, RearDoorDown;
} PlcStatus;

typedef struct {
    int open;
    int coilCount;
    char coils[MAX_COILS];
    int data[MAX_DATA];
} Plc;

/* Handles are never reused, so a closed handle stays closed. */
static Plc plcs[MAX_PLCS];
static int plcCount;

static Plc *find(int hPlc)
{
    if (hPlc < 1 || hPlc > MAX_PLCS || !plcs[hPlc - 1].open) return NULL;
    return &plcs[hPlc - 1];
}

#define GET_PLC(p, hPlc) Plc *p = find(hPlc); if (!p) return RTN_ConnectionClosed

int tunnelPlc_open(int *hPlc, int plcType, const char *src)
{
    if (plcType != MITSUBISHI && plcType != SIEMENS && plcType != MITSUBISHI_FX5U) return RTN_NotSupported;
    const char *colon = src ? strrchr(src, ':') : NULL;
    if (!colon || colon == src || !colon[1]) return RTN_ParamError;
    for (const char *c = colon + 1; *c; c++)
        if (!isdigit((unsigned char)*c)) return RTN_ParamError;

    int h = __atomic_add_fetch(&plcCount, 1, __ATOMIC_SEQ_CST);
    if (h > MAX_PLCS) return RTN_ResourceError;
    Plc *p = &plcs[h - 1];
    p->coilCount = plcType == SIEMENS ? 16 : MAX_COILS;
    p->open = 1;
    *hPlc = h;
    return RTN_OK;
}

void tunnelPlc_close(int hPlc)
{
    Plc *p = find(hPlc);
    if (p) p->open = 0;
}

int tunnelPlc_getPlcStatus(int hPlc, PlcStatus *status)
{
    GET_PLC(p, hPlc);
    memset(status, 0, sizeof *status);
    for (int i = 0; i < p->coilCount; i++) status->RawData[i] = p->coils[i] ? '1' : '0';
    status->AutoMode = p->coils[0];
    status->OpenDoor = p->coils[1];
    status->Shield = p->coils[2];
    return RTN_OK;
}

int tunnelPlc_setM(int hPlc, int mNo, int isOn)
{
    GET_PLC(p, hPlc);
    if (mNo < 0 || mNo >= p->coilCount) return RTN_ParamOutOfRange;
    p->coils[mNo] = isOn != 0;
    return RTN_OK;
}

/* Door open and shield off, or door closed and shield on: a parcel is held in the tunnel. */
static int door(int hPlc, int open)
{
    GET_PLC(p, hPlc);
    p->coils[1] = open;
    p->coils[2] = !open;
    return RTN_OK;
}

int tunnelPlc_initialize(int hPlc)
{
    int res = tunnelPlc_setM(hPlc, 0, 1);
    return res == RTN_OK ? door(hPlc, 1) : res;
}

int tunnelPlc_openDoor(int hPlc) { return door(hPlc, 1); }
int tunnelPlc_readTagsSuccess(int hPlc) { return door(hPlc, 1); }
int tunnelPlc_readTagsFailed(int hPlc) { return door(hPlc, 1); }
int tunnelPlc_closeDoor(int hPlc) { return door(hPlc, 0); }
int tunnelPlc_scanBarcodeSuccess(int hPlc) { return door(hPlc, 0); }

int tunnelPlc_weighingCompleted(int hPlc)
{
    GET_PLC(p, hPlc);
    return RTN_OK;
}

int tunnelPlc_setBarcodeMode(int hPlc, int isEnabled) { return tunnelPlc_setM(hPlc, 3, isEnabled); }
int tunnelPlc_setTrafficMode(int hPlc, int isEnabled) { return tunnelPlc_setM(hPlc, 4, isEnabled); }
int tunnelPlc_setTestMode(int hPlc, int isEnabled) { return tunnelPlc_setM(hPlc, 5, isEnabled); }
int tunnelPlc_setNonClosedMode(int hPlc, int isEnabled) { return tunnelPlc_setM(hPlc, 6, isEnabled); }
int tunnelPlc_setWeighMode(int hPlc, int isEnabled) { return tunnelPlc_setM(hPlc, 11, isEnabled); }

/* Sets the coil of one motion of a section and clears the section's others; -1 stops it. */
static int convey(int hPlc, const int *section, int count, int motion)
{
    GET_PLC(p, hPlc);
    for (int i = 0; i < count; i++) p->coils[section[i]] = section[i] == motion;
    return RTN_OK;
}

static const int sectionA[] = { 7, 8 }, sectionB[] = { 9, 10, 12 }, sectionC[] = { 13, 14 };

int tunnelPlc_a_forward(int hPlc) { return convey(hPlc, sectionA, 2, 7); }
int tunnelPlc_a_backOff(int hPlc) { return convey(hPlc, sectionA, 2, 8); }
int tunnelPlc_a_stop(int hPlc) { return convey(hPlc, sectionA, 2, -1); }
int tunnelPlc_b_forward(int hPlc) { return convey(hPlc, sectionB, 3, 9); }
int tunnelPlc_b_backOff(int hPlc) { return convey(hPlc, sectionB, 3, 10); }
int tunnelPlc_b_rollback(int hPlc) { return convey(hPlc, sectionB, 3, 12); }
int tunnelPlc_b_stop(int hPlc) { return convey(hPlc, sectionB, 3, -1); }
int tunnelPlc_c_forward(int hPlc) { return convey(hPlc, sectionC, 2, 13); }
int tunnelPlc_c_backOff(int hPlc) { return convey(hPlc, sectionC, 2, 14); }
int tunnelPlc_c_stop(int hPlc) { return convey(hPlc, sectionC, 2, -1); }

int tunnelPlc_sendCommand(int hPlc, const char *hexStr)
{
    GET_PLC(p, hPlc);
    size_t len = hexStr ? strlen(hexStr) : 0;
    if (len == 0 || len % 2 != 0) return RTN_ParamError;
    for (size_t i = 0; i < len; i++)
        if (!isxdigit((unsigned char)hexStr[i])) return RTN_ParamError;
    return RTN_OK;
}

int tunnelPlc_getData(int hPlc, int dNo, int *data)
{
    GET_PLC(p, hPlc);
    if (dNo < 0 || dNo >= MAX_DATA) return RTN_ParamOutOfRange;
    *data = p->data[dNo];
    return RTN_OK;
}

int tunnelPlc_setData(int hPlc, int dNo, int data)
{
    GET_PLC(p, hPlc);
    if (dNo < 0 || dNo >= MAX_DATA) return RTN_ParamOutOfRange;
    p->data[dNo] = data;
    return RTN_OK;
}
