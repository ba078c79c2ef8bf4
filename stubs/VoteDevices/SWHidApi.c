/*
 * Stand-in for SWHidApi.dll, the driver of the type-1 voting receiver (a USB HID device) that
 * TraceBoard.Vote's VoteType1Helper drives; Mono reaches it through the <dllmap> of "VoteType1\SWHidApi.dll"
 * in TraceBoard.Vote.dll.config. Only the calls the helper makes are here. It reports one
 * receiver, keeps the parameter block written to it, and once reading and the receive thread are
 * started it delivers card presses to the registered callback: message 2 with
 * {"DevSN","AnswerKey":[{"ID","Key"}]}. Presses are lines "<card id in hex> <key>" appended to the
 * file named by SWHID_INPUT (default /tmp/SWHidApi.input); the line "pulled-out" sends message 1
 * and closes the receiver, as pulling it out of the USB port does.
 */
#include "CardInput.h"

#include <stdio.h>
#include <string.h>

#define DEVICE_COUNT 1
#define DEVICE_SERIAL "2.4G-STANDIN"
#define PARAMETER_LENGTH 32
#define MESSAGE_PULLED_OUT 1
#define MESSAGE_ANSWER 2

typedef int BOOL;
typedef void (*json_callback)(int message, int parameter, const char *json);

static int device_open;
static int device_reading;
static unsigned char device_type;
static unsigned char device_parameters[PARAMETER_LENGTH];
static json_callback callback;
static struct card_input *receiver;

static void close_device(void)
{
    card_input_slot_stop(&receiver);
    device_reading = 0;
    device_open = 0;
}

static void receive_line(const char *line)
{
    char card[64];
    char key[64];
    char json[512];
    char serial_text[80];
    char card_text[140];
    char key_text[140];
    json_callback current = callback;

    if (strcmp(line, "pulled-out") == 0)
    {
        if (current != NULL)
            current(MESSAGE_PULLED_OUT, 0, "");
        close_device();
        return;
    }
    if (sscanf(line, "%63s %63s", card, key) != 2 || card[strspn(card, "0123456789abcdefABCDEF")] != '\0')
    {
        fprintf(stderr, "SWHidApi stand-in: expected \"<card id in hex> <key>\" or \"pulled-out\", got \"%s\"\n", line);
        return;
    }
    if (!device_reading || current == NULL)
        return;

    card_input_json_string(serial_text, sizeof serial_text, DEVICE_SERIAL);
    card_input_json_string(card_text, sizeof card_text, card);
    card_input_json_string(key_text, sizeof key_text, key);
    snprintf(json, sizeof json, "{\"DevSN\":%s,\"AnswerKey\":[{\"ID\":%s,\"Key\":%s}]}", serial_text, card_text, key_text);
    current(MESSAGE_ANSWER, 1, json);
}

int SWHid_GetUsbCount(void)
{
    return DEVICE_COUNT;
}

BOOL SWHid_GetUsbInfo(unsigned short index, unsigned char *device_info)
{
    if (index >= DEVICE_COUNT)
        return 0;
    snprintf((char *)device_info, 256, "SWHid receiver %s", DEVICE_SERIAL);
    return 1;
}

BOOL SWHid_OpenDevice(unsigned short index)
{
    if (index >= DEVICE_COUNT)
        return 0;
    device_open = 1;
    return 1;
}

void SWHid_CloseDevice(void)
{
    close_device();
}

BOOL SWHid_GetDeviceSystemInfo(unsigned char *system_info)
{
    if (!device_open)
        return 0;
    snprintf((char *)system_info, 256, "DevSN:%s", DEVICE_SERIAL);
    return 1;
}

BOOL SWHid_ReadDeviceParam(unsigned char *type, unsigned char *parameters, unsigned char length)
{
    if (!device_open || length > PARAMETER_LENGTH)
        return 0;
    *type = device_type;
    memcpy(parameters, device_parameters, length);
    return 1;
}

BOOL SWHid_SetDeviceParam(unsigned char type, const unsigned char *parameters, unsigned char length)
{
    if (!device_open || length > PARAMETER_LENGTH)
        return 0;
    device_type = type;
    memcpy(device_parameters, parameters, length);
    return 1;
}

BOOL SWHid_StartRead(void)
{
    if (!device_open)
        return 0;
    device_reading = 1;
    return 1;
}

BOOL SWHid_StopRead(void)
{
    device_reading = 0;
    return 1;
}

BOOL SWHid_InitCallBack(void)
{
    return 1;
}

BOOL SWHid_StartRecvThread(void)
{
    if (!device_open)
        return 0;
    return card_input_slot_start(&receiver, "SWHID_INPUT", "/tmp/SWHidApi.input", receive_line);
}

int SWHid_SetCallbackAddrWithJsonNoSort(json_callback address)
{
    callback = address;
    return 1;
}
