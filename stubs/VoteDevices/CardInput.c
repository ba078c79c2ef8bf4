/*
 * Part of the clicker stand-ins: reads the card presses a user appends to the input file and hands
 * them, line by line, to the stand-in driver on its own receive thread (see CardInput.h).
 */
#include "CardInput.h"

#include <fcntl.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

struct card_input
{
    pthread_t thread;
    int file;
    card_input_handler handler;
    volatile int stopping;
    volatile int detached;
};

static void *card_input_run(void *argument)
{
    struct card_input *input = argument;
    char buffer[4096];
    size_t used = 0;

    while (!input->stopping)
    {
        ssize_t count = read(input->file, buffer + used, sizeof buffer - 1 - used);
        if (count <= 0)
        {
            usleep(20000);
            continue;
        }
        used += count;
        char *start = buffer;
        char *end;
        while (!input->stopping && (end = memchr(start, '\n', used - (start - buffer))) != NULL)
        {
            *end = '\0';
            input->handler(start);
            start = end + 1;
        }
        used -= start - buffer;
        memmove(buffer, start, used);
        if (used == sizeof buffer - 1)
            used = 0; /* a line longer than the buffer is dropped */
    }

    close(input->file);
    if (input->detached)
        free(input);
    return NULL;
}

struct card_input *card_input_start(const char *environment_name, const char *default_path, card_input_handler handler)
{
    const char *path = getenv(environment_name);
    if (path == NULL || *path == '\0')
        path = default_path;

    int file = open(path, O_RDONLY | O_CREAT, 0666);
    if (file < 0)
    {
        fprintf(stderr, "%s: cannot open %s\n", environment_name, path);
        return NULL;
    }
    /* Presses written before the device started are not delivered. */
    lseek(file, 0, SEEK_END);

    struct card_input *input = calloc(1, sizeof *input);
    input->file = file;
    input->handler = handler;
    if (pthread_create(&input->thread, NULL, card_input_run, input) != 0)
    {
        close(file);
        free(input);
        return NULL;
    }
    return input;
}

void card_input_stop(struct card_input *input)
{
    input->stopping = 1;
    if (pthread_equal(input->thread, pthread_self()))
    {
        /* Called from the handler: the thread frees its state when the handler returns. */
        input->detached = 1;
        pthread_detach(input->thread);
        return;
    }
    pthread_join(input->thread, NULL);
    free(input);
}

static pthread_mutex_t slot_lock = PTHREAD_MUTEX_INITIALIZER;

int card_input_slot_start(struct card_input **slot, const char *environment_name, const char *default_path, card_input_handler handler)
{
    pthread_mutex_lock(&slot_lock);
    if (*slot == NULL)
        *slot = card_input_start(environment_name, default_path, handler);
    int started = *slot != NULL;
    pthread_mutex_unlock(&slot_lock);
    return started;
}

void card_input_slot_stop(struct card_input **slot)
{
    pthread_mutex_lock(&slot_lock);
    struct card_input *input = *slot;
    *slot = NULL;
    pthread_mutex_unlock(&slot_lock);
    if (input != NULL)
        card_input_stop(input);
}

void card_input_json_string(char *output, size_t size, const char *text)
{
    size_t used = 0;
    if (size < 3)
        return;
    output[used++] = '"';
    for (; *text != '\0' && used + 3 < size; text++)
    {
        if (*text == '"' || *text == '\\')
            output[used++] = '\\';
        output[used++] = *text;
    }
    output[used++] = '"';
    output[used] = '\0';
}
