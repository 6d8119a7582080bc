/*
 * Stand-in for the Windows sound device API (winmm.dll) that NAudio 1.10's
 * WaveOut calls: waveOutGetNumDevs, waveOutGetDevCaps, waveOutOpen,
 * waveOutPrepareHeader, waveOutWrite, waveOutPause, waveOutRestart,
 * waveOutReset, waveOutUnprepareHeader, waveOutClose, waveOutGetPosition,
 * waveOutGetVolume and waveOutSetVolume.
 *
 * Under Mono on Linux there is no winmm.dll, so NAudio's [DllImport("winmm.dll")]
 * would throw. This library lets WaveOut open a "device" (it gets a handle),
 * hand it buffers (headers are marked prepared / in queue as WAVEHDR flags
 * require), pause, restart, reset (queued headers are marked done) and close,
 * all returning MMSYSERR_NOERROR. It never plays sound and never calls the
 * callback (function or window) given to waveOutOpen.
 *
 * Layouts follow NAudio's own interop types on x86_64:
 *   WaveHeader (WAVEHDR, 48 bytes): dataBuffer@0 bufferLength@8 bytesRecorded@12
 *       userData@16 flags@24 loops@28 next@32 reserved@40
 *   MmTime (MMTIME): wType@0, union (cb, ms, sample...)@4
 *   WaveOutCapabilities (WAVEOUTCAPS2): see waveOutGetDevCaps below.
 */
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <string.h>

#define MMSYSERR_NOERROR     0
#define MMSYSERR_BADDEVICEID 2
#define MMSYSERR_ALLOCATED   4
#define MMSYSERR_INVALHANDLE 5
#define MMSYSERR_NOMEM       7
#define MMSYSERR_INVALPARAM  11
#define WAVERR_UNPREPARED    34

#define WAVE_FORMAT_QUERY 0x1

#define WHDR_DONE     0x01
#define WHDR_PREPARED 0x02
#define WHDR_INQUEUE  0x10

#define TIME_BYTES 0x4

typedef struct WaveHdr {
    void *data;
    uint32_t bufferLength;
    uint32_t bytesRecorded;
    uintptr_t user;
    uint32_t flags;
    uint32_t loops;
    struct WaveHdr *next;
    uintptr_t reserved;
} WaveHdr;

_Static_assert(sizeof(void *) != 8 || offsetof(WaveHdr, flags) == 24, "WAVEHDR.dwFlags offset");
_Static_assert(sizeof(void *) != 8 || sizeof(WaveHdr) == 48, "WAVEHDR size");

typedef struct MmTime {
    uint32_t wType;
    uint32_t value; /* cb / ms / sample, all at offset 4 */
    uint32_t pad;
} MmTime;

/* NAudio's WaveOutCapabilities (WAVEOUTCAPS2): manufacturerId u16, productId u16,
   driverVersion u32, productName char[32], formats u32, channels u16,
   reserved u16, support u32, three GUIDs. The name's width depends on how Mono
   marshals the struct's characters (2 bytes each: 132 bytes in all, 1 byte: 100);
   it is left empty (zeros) and the later fields are placed after it. */
#define CAPS_WIDE_SIZE 132
#define CAPS_NARROW_SIZE 100

#define MAX_DEVICES 16
#define MAX_QUEUED 64

typedef struct Device {
    uintptr_t id;         /* the handle given out; 0 = slot free */
    uint32_t volume;      /* as waveOutSetVolume gave it (low word left, high word right) */
    int paused;
    int queued;
    WaveHdr *queue[MAX_QUEUED];
} Device;

static Device devices[MAX_DEVICES];
static uintptr_t next_id = 0x5700; /* handles are never reused, so a stale one is just invalid */
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static Device *find(uintptr_t h)
{
    if (h == 0)
        return NULL;
    for (int i = 0; i < MAX_DEVICES; i++)
        if (devices[i].id == h)
            return &devices[i];
    return NULL;
}

/* Mark every queued header done (as a real reset does) and forget them. */
static void finish_queue(Device *d)
{
    for (int i = 0; i < d->queued; i++)
        d->queue[i]->flags = (d->queue[i]->flags & ~WHDR_INQUEUE) | WHDR_DONE;
    d->queued = 0;
}

static void forget(Device *d, WaveHdr *hdr)
{
    for (int i = 0; i < d->queued; i++) {
        if (d->queue[i] == hdr) {
            d->queue[i] = d->queue[--d->queued];
            return;
        }
    }
}

uint32_t waveOutGetNumDevs(void)
{
    return 1;
}

static void put16(uint8_t *p, uint16_t v) { memcpy(p, &v, 2); }
static void put32(uint8_t *p, uint32_t v) { memcpy(p, &v, 4); }

uint32_t waveOutGetDevCaps(uintptr_t device, uint8_t *caps, int32_t size)
{
    if (caps == NULL || size < CAPS_NARROW_SIZE)
        return MMSYSERR_INVALPARAM;
    if (device != 0 && device != (uintptr_t)-1 && device != (uint32_t)-1 && find(device) == NULL)
        return MMSYSERR_BADDEVICEID;
    size_t after_name = 8 + (size >= CAPS_WIDE_SIZE ? 64 : 32);
    memset(caps, 0, (size_t)size);
    put32(caps + after_name, 0xFFFFF);   /* formats: all the classic WAVE_FORMAT_* bits */
    put16(caps + after_name + 4, 2);     /* channels */
    put32(caps + after_name + 8, 0x0C);  /* support: WAVECAPS_VOLUME | WAVECAPS_LRVOLUME */
    return MMSYSERR_NOERROR;
}

/* Both NAudio imports (function callback and window callback) enter here;
   the callback argument is accepted and never used. */
uint32_t waveOutOpen(uintptr_t *handle, uintptr_t device, const void *format,
                     uintptr_t callback, uintptr_t instance, uint32_t flags)
{
    (void)callback;
    (void)instance;
    if (format == NULL)
        return MMSYSERR_INVALPARAM;
    if (device != 0 && device != (uintptr_t)-1 && device != (uint32_t)-1)
        return MMSYSERR_BADDEVICEID;
    if (flags & WAVE_FORMAT_QUERY)
        return MMSYSERR_NOERROR;
    if (handle == NULL)
        return MMSYSERR_INVALPARAM;

    uint32_t result = MMSYSERR_ALLOCATED;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_DEVICES; i++) {
        if (devices[i].id == 0) {
            memset(&devices[i], 0, sizeof devices[i]);
            devices[i].id = next_id++;
            devices[i].volume = 0xFFFFFFFFu;
            *handle = devices[i].id;
            result = MMSYSERR_NOERROR;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

uint32_t waveOutClose(uintptr_t h)
{
    uint32_t result = MMSYSERR_INVALHANDLE;
    pthread_mutex_lock(&lock);
    Device *d = find(h);
    if (d != NULL) {
        /* Headers may already be freed by the caller: drop them untouched. */
        memset(d, 0, sizeof *d);
        result = MMSYSERR_NOERROR;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

uint32_t waveOutPrepareHeader(uintptr_t h, WaveHdr *hdr, int32_t size)
{
    (void)size;
    if (hdr == NULL)
        return MMSYSERR_INVALPARAM;
    pthread_mutex_lock(&lock);
    Device *d = find(h);
    if (d != NULL)
        hdr->flags = (hdr->flags & ~WHDR_DONE) | WHDR_PREPARED;
    pthread_mutex_unlock(&lock);
    return d != NULL ? MMSYSERR_NOERROR : MMSYSERR_INVALHANDLE;
}

uint32_t waveOutUnprepareHeader(uintptr_t h, WaveHdr *hdr, int32_t size)
{
    (void)size;
    if (hdr == NULL)
        return MMSYSERR_INVALPARAM;
    pthread_mutex_lock(&lock);
    Device *d = find(h);
    if (d != NULL) {
        forget(d, hdr);
        hdr->flags &= ~(WHDR_PREPARED | WHDR_INQUEUE);
        hdr->flags |= WHDR_DONE;
    }
    pthread_mutex_unlock(&lock);
    return d != NULL ? MMSYSERR_NOERROR : MMSYSERR_INVALHANDLE;
}

/* Takes the buffer and keeps it "in queue": it is never played, so it is
   only given back (marked done) by waveOutReset. */
uint32_t waveOutWrite(uintptr_t h, WaveHdr *hdr, int32_t size)
{
    (void)size;
    if (hdr == NULL)
        return MMSYSERR_INVALPARAM;
    if (!(hdr->flags & WHDR_PREPARED))
        return WAVERR_UNPREPARED;
    uint32_t result = MMSYSERR_INVALHANDLE;
    pthread_mutex_lock(&lock);
    Device *d = find(h);
    if (d != NULL) {
        forget(d, hdr);
        if (d->queued < MAX_QUEUED) {
            d->queue[d->queued++] = hdr;
            hdr->flags = (hdr->flags & ~WHDR_DONE) | WHDR_INQUEUE;
            result = MMSYSERR_NOERROR;
        } else {
            result = MMSYSERR_NOMEM;
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

static uint32_t set_paused(uintptr_t h, int paused)
{
    pthread_mutex_lock(&lock);
    Device *d = find(h);
    if (d != NULL)
        d->paused = paused;
    pthread_mutex_unlock(&lock);
    return d != NULL ? MMSYSERR_NOERROR : MMSYSERR_INVALHANDLE;
}

uint32_t waveOutPause(uintptr_t h)
{
    return set_paused(h, 1);
}

uint32_t waveOutRestart(uintptr_t h)
{
    return set_paused(h, 0);
}

uint32_t waveOutReset(uintptr_t h)
{
    pthread_mutex_lock(&lock);
    Device *d = find(h);
    if (d != NULL) {
        finish_queue(d);
        d->paused = 0;
    }
    pthread_mutex_unlock(&lock);
    return d != NULL ? MMSYSERR_NOERROR : MMSYSERR_INVALHANDLE;
}

/* Nothing is ever played, so the position is always 0 bytes. */
uint32_t waveOutGetPosition(uintptr_t h, MmTime *time, int32_t size)
{
    (void)size;
    if (time == NULL)
        return MMSYSERR_INVALPARAM;
    pthread_mutex_lock(&lock);
    Device *d = find(h);
    pthread_mutex_unlock(&lock);
    if (d == NULL)
        return MMSYSERR_INVALHANDLE;
    time->wType = TIME_BYTES;
    time->value = 0;
    return MMSYSERR_NOERROR;
}

uint32_t waveOutSetVolume(uintptr_t h, uint32_t volume)
{
    pthread_mutex_lock(&lock);
    Device *d = find(h);
    if (d != NULL)
        d->volume = volume;
    pthread_mutex_unlock(&lock);
    return d != NULL ? MMSYSERR_NOERROR : MMSYSERR_INVALHANDLE;
}

uint32_t waveOutGetVolume(uintptr_t h, uint32_t *volume)
{
    if (volume == NULL)
        return MMSYSERR_INVALPARAM;
    pthread_mutex_lock(&lock);
    Device *d = find(h);
    if (d != NULL)
        *volume = d->volume;
    pthread_mutex_unlock(&lock);
    return d != NULL ? MMSYSERR_NOERROR : MMSYSERR_INVALHANDLE;
}
