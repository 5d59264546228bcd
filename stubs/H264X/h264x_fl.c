/*
 * Stand-in for the native "H264X_FL" library that part 029's H264EncoderWrapper and
 * H264DecoderWrapper call through P/Invoke: its eight entry points. No codec runs: an encoded frame
 * is a 16-byte header (the tag "H264X", a key-frame flag, the width and the height, little-endian)
 * and the NV12 picture as it was pushed; a decoder takes frames of its own size only, and none
 * before the first key frame, as an H.264 decoder needs one to start. One frame waits in each
 * encoder and decoder between a push and a pop. The build compiles it into libH264X_FL.so
 * (H264X.targets).
 */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

#define MAX_CODECS 64
#define HEADER_SIZE 16

typedef struct
{
    int used;
    unsigned int width, height;
    int started;
    unsigned char *frame;
    unsigned int size;
} codec;

static codec encoders[MAX_CODECS], decoders[MAX_CODECS];
static pthread_mutex_t table_lock = PTHREAD_MUTEX_INITIALIZER;

static int create(codec *table, unsigned int width, unsigned int height)
{
    int id = -1;
    pthread_mutex_lock(&table_lock);
    for (int i = 0; i < MAX_CODECS && id < 0; i++)
    {
        if (!table[i].used && width > 0 && height > 0)
        {
            memset(&table[i], 0, sizeof(codec));
            table[i].used = 1;
            table[i].width = width;
            table[i].height = height;
            id = i;
        }
    }
    pthread_mutex_unlock(&table_lock);
    return id;
}

static codec *find(codec *table, int id)
{
    return id >= 0 && id < MAX_CODECS && table[id].used ? &table[id] : NULL;
}

static void dispose(codec *table, int id)
{
    pthread_mutex_lock(&table_lock);
    codec *c = find(table, id);
    if (c != NULL)
    {
        free(c->frame);
        memset(c, 0, sizeof(codec));
    }
    pthread_mutex_unlock(&table_lock);
}

/* Keeps a copy of the bytes as the codec's waiting frame. */
static void keep(codec *c, const unsigned char *header, const unsigned char *data, unsigned int size)
{
    unsigned int headerSize = header != NULL ? HEADER_SIZE : 0;
    free(c->frame);
    c->frame = malloc(headerSize + size);
    if (header != NULL)
        memcpy(c->frame, header, HEADER_SIZE);
    memcpy(c->frame + headerSize, data, size);
    c->size = headerSize + size;
}

/* Gives the waiting frame to the caller's buffer: 0 when there was one, else -1. */
static int pop(codec *c, unsigned char *buffer, unsigned int *size)
{
    if (c == NULL || c->frame == NULL)
    {
        *size = 0;
        return -1;
    }
    memcpy(buffer, c->frame, c->size);
    *size = c->size;
    free(c->frame);
    c->frame = NULL;
    c->size = 0;
    return 0;
}

static void put32(unsigned char *at, unsigned int value)
{
    for (int i = 0; i < 4; i++)
        at[i] = (unsigned char)(value >> (8 * i));
}

static unsigned int get32(const unsigned char *at)
{
    return at[0] | (at[1] << 8) | (at[2] << 16) | ((unsigned int)at[3] << 24);
}

int CreateH264Encoder(unsigned short width, unsigned short height, unsigned int bitrate, unsigned int keyFrameDistance)
{
    return create(encoders, width, height);
}

/* The first frame of an encoder is a key frame, as are the frames pushed with the flag. */
const char *PushFrame(int encoderId, const unsigned char *frameData, unsigned int width, unsigned int height, int forceKeyframe)
{
    codec *c = find(encoders, encoderId);
    if (c == NULL)
        return "Unknown encoder";
    if (width != c->width || height != c->height)
        return "Frame size differs from the encoder's";
    unsigned char header[HEADER_SIZE] = { 'H', '2', '6', '4', 'X', 0, 0, 0 };
    header[5] = (unsigned char)(forceKeyframe || !c->started);
    put32(header + 8, width);
    put32(header + 12, height);
    c->started = 1;
    keep(c, header, frameData, width * height * 3 / 2);
    return "OK";
}

int PopFrame(int encoderId, unsigned char *dataBuffer, unsigned int *dataSize)
{
    return pop(find(encoders, encoderId), dataBuffer, dataSize);
}

void DisposeEncoder(int encoderId)
{
    dispose(encoders, encoderId);
}

int CreateH264Decoder(unsigned short width, unsigned short height)
{
    return create(decoders, width, height);
}

const char *PushH264Frame(int decoderId, const unsigned char *frameData, unsigned int dataSize)
{
    codec *c = find(decoders, decoderId);
    if (c == NULL)
        return "Unknown decoder";
    if (dataSize < HEADER_SIZE || memcmp(frameData, "H264X", 5) != 0)
        return "Not an H.264 frame";
    if (get32(frameData + 8) != c->width || get32(frameData + 12) != c->height
        || dataSize - HEADER_SIZE != c->width * c->height * 3 / 2)
        return "Frame size differs from the decoder's";
    if (!frameData[5] && !c->started)
        return "Waiting for a key frame";
    c->started = 1;
    keep(c, NULL, frameData + HEADER_SIZE, dataSize - HEADER_SIZE);
    return "OK";
}

int PopDecodedFrame(int decoderId, unsigned char *frameData, unsigned int *frameSize)
{
    return pop(find(decoders, decoderId), frameData, frameSize);
}

void DisposeDecoder(int decoderId)
{
    dispose(decoders, decoderId);
}
