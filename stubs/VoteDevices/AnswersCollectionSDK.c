/*
 * Stand-in for AnswersCollectionSDK.dll, the driver of the answer-collection receiver that TraceBoard.Vote's
 * VoteHelperHSJC and VoteHelper drive; Mono reaches it through the <dllmap> of
 * "AnswersCollectionSDK.dll" in TraceBoard.Vote.dll.config. Only the calls those helpers make are
 * here. It reports one receiver, "COM1", and while it is started delivers card answers to the
 * registered callback: message 3 (answer data) with param1 the number of answers and param2
 * [{"CardID","Answer"}]. Answers are lines "<card id> <answer>" appended to the file named by
 * ANSWERS_COLLECTION_INPUT (default /tmp/AnswersCollectionSDK.input); the line "pulled-out"
 * sends message 1 and closes the receiver.
 */
#include "CardInput.h"

#include <stdio.h>
#include <string.h>

#define DEVICE_NAME "COM1"
#define DEVICE_HANDLE 1
#define MESSAGE_PULLED_OUT 1
#define MESSAGE_ANSWER_DATA 3

typedef void (*answer_callback)(int device, int message, int parameter, const char *text);

static int library_ready;
static int device_open;
static answer_callback callback;
static struct card_input *receiver;

static void receive_line(const char *line)
{
    char card[64];
    int answer_start = 0;
    char card_text[140];
    char answer_text[260];
    char answers[512];
    answer_callback current = callback;

    if (strcmp(line, "pulled-out") == 0)
    {
        if (current != NULL)
            current(DEVICE_HANDLE, MESSAGE_PULLED_OUT, 0, "");
        card_input_slot_stop(&receiver);
        device_open = 0;
        return;
    }
    if (sscanf(line, "%63s %n", card, &answer_start) != 1 || line[answer_start] == '\0')
    {
        fprintf(stderr, "AnswersCollectionSDK stand-in: expected \"<card id> <answer>\" or \"pulled-out\", got \"%s\"\n", line);
        return;
    }
    if (current == NULL)
        return;

    card_input_json_string(card_text, sizeof card_text, card);
    card_input_json_string(answer_text, sizeof answer_text, line + answer_start);
    snprintf(answers, sizeof answers, "[{\"CardID\":%s,\"Answer\":%s}]", card_text, answer_text);
    current(DEVICE_HANDLE, MESSAGE_ANSWER_DATA, 1, answers);
}

int TB_Init(void)
{
    library_ready = 1;
    return 1;
}

int TB_EnumDevices(char *names)
{
    if (!library_ready)
        return 0;
    strcpy(names, DEVICE_NAME ";");
    return 1;
}

int TB_OpenDevice(const char *name)
{
    if (!library_ready || strcmp(name, DEVICE_NAME) != 0)
        return -1;
    device_open = 1;
    return DEVICE_HANDLE;
}

int TB_CloseDevice(int device)
{
    if (device != DEVICE_HANDLE || !device_open)
        return 0;
    card_input_slot_stop(&receiver);
    device_open = 0;
    return 1;
}

int TB_SetCallbackAddr(answer_callback address)
{
    callback = address;
    return 1;
}

int TB_SetWorkMode(int device, int mode, const char *parameter, int timeout)
{
    return device == DEVICE_HANDLE && device_open;
}

int TB_Start(int device)
{
    if (device != DEVICE_HANDLE || !device_open)
        return 0;
    return card_input_slot_start(&receiver, "ANSWERS_COLLECTION_INPUT", "/tmp/AnswersCollectionSDK.input", receive_line);
}

int TB_Stop(int device)
{
    if (device != DEVICE_HANDLE)
        return 0;
    card_input_slot_stop(&receiver);
    return 1;
}
