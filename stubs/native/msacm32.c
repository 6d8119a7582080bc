/*
 * Stand-in for the Windows Audio Compression Manager (msacm32.dll) with its
 * MP3 codec, as NAudio 1.10's AcmMp3FrameDecompressor / AcmStream call it:
 * acmFormatSuggest, acmStreamOpen, acmStreamSize, acmStreamPrepareHeader,
 * acmStreamConvert, acmStreamUnprepareHeader, acmStreamReset, acmStreamClose,
 * acmDriverClose.
 *
 * Under Mono on Linux there is no msacm32.dll, so NAudio's
 * [DllImport("Msacm32.dll")] would throw. This library "decodes" MP3 by
 * answering each MP3 frame with PCM silence of the length that frame decodes
 * to: samples per frame (1152 for MPEG-1 Layer II/III, 576 for MPEG-2/2.5
 * Layer III, 384 for Layer I, read from the frame header) x channels x 2 bytes
 * of 16-bit PCM. AcmMp3FrameDecompressor hands over exactly one frame per
 * acmStreamConvert, so one convert call = one frame. Only MP3 sources
 * (WAVE_FORMAT_MPEGLAYER3) to 16-bit PCM are supported.
 *
 * Layouts follow NAudio's own interop types on x86_64:
 *   WaveFormat (WAVEFORMATEX, pack 2): tag@0 channels@2 sampleRate@4
 *       avgBytesPerSec@8 blockAlign@12 bitsPerSample@14 cbSize@16 (18 bytes);
 *   Mp3WaveFormat adds wID@18 fdwFlags@20 nBlockSize@24 nFramesPerBlock@26
 *       nCodecDelay@28;
 *   AcmStreamHeaderStruct (ACMSTREAMHEADER, 128 bytes): see StreamHeader below.
 */
#include <pthread.h>
#include <stddef.h>
#include <stdint.h>
#include <string.h>

#define MMSYSERR_NOERROR     0
#define MMSYSERR_INVALHANDLE 5
#define MMSYSERR_NOMEM       7
#define MMSYSERR_INVALFLAG   10
#define MMSYSERR_INVALPARAM  11
#define ACMERR_NOTPOSSIBLE   512
#define ACMERR_UNPREPARED    514

#define WAVE_FORMAT_PCM         0x0001
#define WAVE_FORMAT_MPEGLAYER3  0x0055

#define ACM_STREAMOPENF_QUERY     0x1
#define ACM_STREAMSIZEF_SOURCE    0x0
#define ACM_STREAMSIZEF_DESTINATION 0x1

#define ACMSTREAMHEADER_STATUSF_DONE     0x00010000
#define ACMSTREAMHEADER_STATUSF_PREPARED 0x00020000
#define ACMSTREAMHEADER_STATUSF_INQUEUE  0x00100000

#pragma pack(push, 2)
typedef struct WaveFormat {
    uint16_t tag;
    uint16_t channels;
    uint32_t sampleRate;
    uint32_t avgBytesPerSec;
    uint16_t blockAlign;
    uint16_t bitsPerSample;
    uint16_t cbSize;
} WaveFormat;

typedef struct Mp3WaveFormat {
    WaveFormat wfx;
    uint16_t id;
    uint32_t flags;
    uint16_t blockSize;
    uint16_t framesPerBlock;
    uint16_t codecDelay;
} Mp3WaveFormat;
#pragma pack(pop)

/* NAudio's AcmStreamHeaderStruct: default packing, StructLayout Size = 128. */
typedef struct StreamHeader {
    uint32_t cbStruct;
    uint32_t status;
    uintptr_t user;
    uint8_t *src;
    uint32_t srcLength;
    uint32_t srcLengthUsed;
    uintptr_t srcUser;
    uint8_t *dst;
    uint32_t dstLength;
    uint32_t dstLengthUsed;
    uintptr_t dstUser;
} StreamHeader;

_Static_assert(sizeof(WaveFormat) == 18, "WAVEFORMATEX size");
_Static_assert(offsetof(Mp3WaveFormat, blockSize) == 24, "MPEGLAYER3WAVEFORMAT.nBlockSize offset");
_Static_assert(sizeof(void *) != 8 || offsetof(StreamHeader, srcLengthUsed) == 28, "cbSrcLengthUsed offset");
_Static_assert(sizeof(void *) != 8 || offsetof(StreamHeader, dstLengthUsed) == 52, "cbDstLengthUsed offset");

#define MAX_STREAMS 16

typedef struct Stream {
    uintptr_t id;            /* the handle given out; 0 = slot free */
    uint32_t frameBytes;     /* typical MP3 frame size, for acmStreamSize */
    uint32_t samplesPerFrame;/* default when a frame header cannot be read */
    uint32_t pcmBlockAlign;  /* bytes per PCM sample frame (channels x 2) */
} Stream;

static Stream streams[MAX_STREAMS];
static uintptr_t next_id = 0xAC00; /* handles are never reused */
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static int find(uintptr_t h, Stream *out)
{
    int found = 0;
    if (h == 0)
        return 0;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_STREAMS; i++) {
        if (streams[i].id == h) {
            *out = streams[i];
            found = 1;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return found;
}

/* Samples one MPEG audio frame decodes to, from its 4-byte header; 0 if the
   bytes are not a frame header. */
static uint32_t samples_in_frame(const uint8_t *p, uint32_t length)
{
    if (p == NULL || length < 4 || p[0] != 0xFF || (p[1] & 0xE0) != 0xE0)
        return 0;
    uint32_t version = (p[1] >> 3) & 3; /* 3 = MPEG-1, 2 = MPEG-2, 0 = MPEG-2.5 */
    uint32_t layer = (p[1] >> 1) & 3;   /* 1 = III, 2 = II, 3 = I */
    if (version == 1 || layer == 0)
        return 0;
    if (layer == 3)
        return 384;
    if (layer == 2 || version == 3)
        return 1152;
    return 576;
}

uint32_t acmFormatSuggest(uintptr_t driver, const WaveFormat *src, WaveFormat *dst,
                          int32_t dstSize, uint32_t flags)
{
    (void)driver;
    (void)flags;
    if (src == NULL || dst == NULL || dstSize < 16)
        return MMSYSERR_INVALPARAM;
    if (src->tag != WAVE_FORMAT_MPEGLAYER3 || src->channels == 0 || src->sampleRate == 0)
        return ACMERR_NOTPOSSIBLE;
    WaveFormat pcm;
    pcm.tag = WAVE_FORMAT_PCM;
    pcm.channels = src->channels;
    pcm.sampleRate = src->sampleRate;
    pcm.bitsPerSample = 16;
    pcm.blockAlign = (uint16_t)(src->channels * 2);
    pcm.avgBytesPerSec = src->sampleRate * pcm.blockAlign;
    pcm.cbSize = 0;
    memcpy(dst, &pcm, (size_t)dstSize < sizeof pcm ? (size_t)dstSize : sizeof pcm);
    return MMSYSERR_NOERROR;
}

uint32_t acmStreamOpen(uintptr_t *handle, uintptr_t driver, const WaveFormat *src,
                       const WaveFormat *dst, const void *filter, uintptr_t callback,
                       uintptr_t instance, uint32_t flags)
{
    (void)driver;
    (void)filter;
    (void)callback;
    (void)instance;
    if (src == NULL || dst == NULL)
        return MMSYSERR_INVALPARAM;
    if (src->tag != WAVE_FORMAT_MPEGLAYER3 || src->sampleRate == 0 || src->channels == 0
        || dst->tag != WAVE_FORMAT_PCM || dst->bitsPerSample != 16 || dst->channels == 0)
        return ACMERR_NOTPOSSIBLE;
    if (flags & ACM_STREAMOPENF_QUERY)
        return MMSYSERR_NOERROR;
    if (handle == NULL)
        return MMSYSERR_INVALPARAM;

    Stream s;
    memset(&s, 0, sizeof s);
    s.samplesPerFrame = src->sampleRate >= 32000 ? 1152 : 576;
    s.pcmBlockAlign = dst->channels * 2u;
    const Mp3WaveFormat *mp3 = (const Mp3WaveFormat *)src;
    if (src->cbSize >= 12 && mp3->blockSize > 0)
        s.frameBytes = mp3->blockSize;
    else
        s.frameBytes = (uint32_t)((uint64_t)src->avgBytesPerSec * s.samplesPerFrame / src->sampleRate);
    if (s.frameBytes == 0)
        s.frameBytes = 1;

    uint32_t result = MMSYSERR_NOMEM;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_STREAMS; i++) {
        if (streams[i].id == 0) {
            s.id = next_id++;
            streams[i] = s;
            *handle = s.id;
            result = MMSYSERR_NOERROR;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

uint32_t acmStreamClose(uintptr_t h, uint32_t flags)
{
    (void)flags;
    uint32_t result = MMSYSERR_INVALHANDLE;
    pthread_mutex_lock(&lock);
    for (int i = 0; h != 0 && i < MAX_STREAMS; i++) {
        if (streams[i].id == h) {
            memset(&streams[i], 0, sizeof streams[i]);
            result = MMSYSERR_NOERROR;
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

/* SOURCE: how many PCM bytes at most come out of `input` MP3 bytes;
   DESTINATION: how many MP3 bytes are needed for `input` PCM bytes. */
uint32_t acmStreamSize(uintptr_t h, uint32_t input, uint32_t *output, uint32_t flags)
{
    Stream s;
    if (output == NULL)
        return MMSYSERR_INVALPARAM;
    if (!find(h, &s))
        return MMSYSERR_INVALHANDLE;
    uint64_t pcmPerFrame = (uint64_t)s.samplesPerFrame * s.pcmBlockAlign;
    uint64_t n;
    if ((flags & 0xF) == ACM_STREAMSIZEF_SOURCE)
        n = ((uint64_t)input + s.frameBytes - 1) / s.frameBytes * pcmPerFrame;
    else if ((flags & 0xF) == ACM_STREAMSIZEF_DESTINATION)
        n = ((uint64_t)input + pcmPerFrame - 1) / pcmPerFrame * s.frameBytes;
    else
        return MMSYSERR_INVALFLAG;
    *output = n > 0x7FFFFFFF ? 0x7FFFFFFF : (uint32_t)n;
    return MMSYSERR_NOERROR;
}

/* Clears the status bits of clear, then sets those of set. */
static uint32_t set_header_status(uintptr_t h, StreamHeader *hdr, uint32_t clear, uint32_t set)
{
    Stream s;
    if (hdr == NULL)
        return MMSYSERR_INVALPARAM;
    if (!find(h, &s))
        return MMSYSERR_INVALHANDLE;
    hdr->status = (hdr->status & ~clear) | set;
    return MMSYSERR_NOERROR;
}

uint32_t acmStreamPrepareHeader(uintptr_t h, StreamHeader *hdr, uint32_t flags)
{
    (void)flags;
    return set_header_status(h, hdr, ACMSTREAMHEADER_STATUSF_DONE, ACMSTREAMHEADER_STATUSF_PREPARED);
}

uint32_t acmStreamUnprepareHeader(uintptr_t h, StreamHeader *hdr, uint32_t flags)
{
    (void)flags;
    return set_header_status(h, hdr, ACMSTREAMHEADER_STATUSF_PREPARED | ACMSTREAMHEADER_STATUSF_INQUEUE, 0);
}

/* One MP3 frame in, its length of PCM silence out. The whole source counts
   as used (cbSrcLengthUsed), cbDstLengthUsed is the PCM length written. */
uint32_t acmStreamConvert(uintptr_t h, StreamHeader *hdr, uint32_t flags)
{
    Stream s;
    (void)flags;
    if (hdr == NULL)
        return MMSYSERR_INVALPARAM;
    if (!find(h, &s))
        return MMSYSERR_INVALHANDLE;
    if (!(hdr->status & ACMSTREAMHEADER_STATUSF_PREPARED))
        return ACMERR_UNPREPARED;

    uint32_t samples = 0;
    if (hdr->srcLength > 0) {
        samples = samples_in_frame(hdr->src, hdr->srcLength);
        if (samples == 0)
            samples = s.samplesPerFrame;
    }
    uint64_t bytes = (uint64_t)samples * s.pcmBlockAlign;
    uint32_t room = hdr->dstLength - hdr->dstLength % s.pcmBlockAlign;
    if (bytes > room)
        bytes = room;
    if (bytes > 0 && hdr->dst != NULL)
        memset(hdr->dst, 0, (size_t)bytes);
    else
        bytes = 0;

    hdr->srcLengthUsed = hdr->srcLength;
    hdr->dstLengthUsed = (uint32_t)bytes;
    hdr->status |= ACMSTREAMHEADER_STATUSF_DONE;
    return MMSYSERR_NOERROR;
}

uint32_t acmStreamReset(uintptr_t h, uint32_t flags)
{
    Stream s;
    (void)flags;
    return find(h, &s) ? MMSYSERR_NOERROR : MMSYSERR_INVALHANDLE;
}

/* AcmStream only closes a driver it opened itself; the MP3 path opens none. */
uint32_t acmDriverClose(uintptr_t driver, uint32_t flags)
{
    (void)driver;
    (void)flags;
    return MMSYSERR_NOERROR;
}
