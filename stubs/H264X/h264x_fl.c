/*
 * Stand-in for the native "H264X_FL" library that H264DecoderWrapper (part 029) calls through
 * P/Invoke: its four decoder entry points. There is no H.264 decoder here, as the media stand-ins
 * carry no picture: a decoder is made, frames pushed to it are taken and dropped, and no decoded
 * frame ever comes back. The build compiles it into libH264X_FL.so (H264X.targets).
 */
#include <stdlib.h>

#define MAX_DECODERS 64

static int used[MAX_DECODERS];

/* A new decoder's id, or -1 when all are in use or the size is empty. */
int CreateH264Decoder(unsigned short width, unsigned short height)
{
    int id;
    if (width == 0 || height == 0)
    {
        return -1;
    }
    for (id = 0; id < MAX_DECODERS; id++)
    {
        if (!used[id])
        {
            used[id] = 1;
            return id;
        }
    }
    return -1;
}

static int valid(int id)
{
    return id >= 0 && id < MAX_DECODERS && used[id];
}

/* Takes a frame; the status text the caller logs. */
const char *PushH264Frame(int decoderId, const unsigned char *frameData, unsigned int dataSize)
{
    (void)frameData;
    (void)dataSize;
    return valid(decoderId) ? "frame taken, no picture decoded" : "no such decoder";
}

/* 0 with a frame; here never: 1, and frameSize 0. */
int PopDecodedFrame(int decoderId, unsigned char *frameData, unsigned int *frameSize)
{
    (void)decoderId;
    (void)frameData;
    *frameSize = 0;
    return 1;
}

void DisposeDecoder(int decoderId)
{
    if (valid(decoderId))
    {
        used[decoderId] = 0;
    }
}
