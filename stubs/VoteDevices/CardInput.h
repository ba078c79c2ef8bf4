/*
 * Part of the clicker stand-ins (SWHidApi.c, AnswersCollectionSDK.c): the card presses a user
 * feeds to a stand-in device. Each line appended to the input file (path in an environment
 * variable, else a default under /tmp) is one press or event; a receive thread reads the lines
 * written after the device started and hands each to the library's handler.
 */
#ifndef CARD_INPUT_H
#define CARD_INPUT_H

#include <stddef.h>

struct card_input;

/* Called on the receive thread with one line, without its newline. */
typedef void (*card_input_handler)(const char *line);

/* Opens the input file (created if missing), skips what it already holds, starts the thread. */
struct card_input *card_input_start(const char *environment_name, const char *default_path, card_input_handler handler);

/* Ends the receive thread; may be called from inside the handler (the thread then ends itself). */
void card_input_stop(struct card_input *input);

/* The device's receive thread, kept in *slot: starts it unless one runs there and says whether one
 * runs; stopping empties the slot and may be called from inside the handler. */
int card_input_slot_start(struct card_input **slot, const char *environment_name, const char *default_path, card_input_handler handler);
void card_input_slot_stop(struct card_input **slot);

/* Writes text as a quoted JSON string into output. */
void card_input_json_string(char *output, size_t size, const char *text);

#endif
