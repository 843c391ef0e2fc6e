/*
 * Stand-in for the receiver behind the radio link, as forward programming reaches it through the
 * CP: the replies the CP relays for each forward programming message the app writes (STRU_QUEMSG,
 * a FwdPgmTx.Cmd and two field words), in the layouts FwdPgmReturn reads (Shared). Asked for a session,
 * it tells its type, firmware, forward programming version and capabilities. It holds two pages: a
 * root menu (a line that opens the sub-menu, a numeric value with its limits, a list value) and the
 * sub-menu (a list drawn as images). It sends a page with its title, then each line and each value,
 * one after the app's receipt of the one before; it keeps each value the app sets, within the
 * line's limits, while the process lives, and answers anything else with a heartbeat. Its texts are
 * the message ids the app maps (FwdMsg, FwdMsgPD); it has no text of its own. sg3air.c calls it
 * with the device's lock held.
 */
#include <stdint.h>
#include <string.h>
#include "sg3air.h"

#define ROOT_PAGE           0x1000
#define SUB_PAGE            0x1100
#define TYPE_ID             0x2A00  /* FwdMsg.MSG_FWD_TYPE_TBD_42, no variant */
#define FW_MAJOR            1
#define RX_FWD_VERSION      18
#define CAPABILITIES        0x46    /* 14 channels (0x40), 6 outputs */

/* prompts and titles (FwdMsg) */
#define MSG_GAIN            0x43
#define MSG_MENU            0x4B
#define MSG_FM_CHANNEL      0x78
#define MSG_SYSTEM_SETUP    0x86
#define MSG_SWASH_PLATE     0xD3
/* list entries (FwdMsgPD): Gear and Aux1-7; the swashplate types the app draws */
#define PD_GEAR             13
#define PD_AUX7             20
#define PD_SWASH_FIRST      144
#define PD_SWASH_LAST       152

#define LINES 3

struct line { uint8_t mode; uint16_t prompt, variable; int16_t min, max, def; };
struct page { uint16_t id, title, parent; int lines; struct line line[LINES]; };

static const struct page pages[] = {
    { ROOT_PAGE, MSG_MENU, 0, 3, {
        { FWD_MODE_JUMP, MSG_SYSTEM_SETUP, SUB_PAGE, 0, 0, 0 },
        { FWD_MODE_UNITS, MSG_GAIN, 0x2001, 0, 100, 50 },
        { FWD_MODE_LIST, MSG_FM_CHANNEL, 0x2002, PD_GEAR, PD_AUX7, PD_GEAR } } },
    { SUB_PAGE, MSG_SYSTEM_SETUP, ROOT_PAGE, 1, {
        { FWD_MODE_LIST, MSG_SWASH_PLATE, 0x2003, PD_SWASH_FIRST, PD_SWASH_LAST, PD_SWASH_FIRST } } },
};
#define PAGES ((int)(sizeof pages / sizeof pages[0]))

/* the values the app set, a list's as the offset from its first entry */
static int16_t values[PAGES][LINES];
static int values_set;
static const struct page *shown;
static int sent;    /* of the page shown: its lines, then its values, sent so far */
static uint8_t *replies;
static int count;

static int has_value(const struct line *line)
{
    return line->mode != FWD_MODE_JUMP;
}

static uint8_t *reply(uint8_t cmd)
{
    uint8_t *packet = replies + count++ * PACKET_LENGTH;
    memset(packet, 0, PACKET_LENGTH);
    packet[0] = PACKET_FPRX;
    packet[1] = cmd;
    return packet;
}

static void word(uint8_t *packet, int at, uint16_t value)
{
    packet[at] = (uint8_t)value;
    packet[at + 1] = (uint8_t)(value >> 8);
}

static void send_value(int line)
{
    uint8_t *packet = reply(FWD_RX_FIELDVALUE);
    word(packet, 2, shown->id);
    word(packet, 4, shown->line[line].variable);
    word(packet, 6, (uint16_t)values[shown - pages][line]);
}

static void open_page(uint16_t id)
{
    uint8_t *packet;
    for (int p = 0; p < PAGES; p++)
        if (pages[p].id == id)
            shown = &pages[p];
    if (!shown || shown->id != id) {
        reply(FWD_RX_HEART);
        return;
    }
    sent = 0;
    packet = reply(FWD_RX_NEWPAGE);
    word(packet, 2, shown->id);
    word(packet, 4, shown->title);
    word(packet, 10, shown->parent);
}

/* The next line or value of the page shown, on the app's receipt of the one before. */
static void send_next(void)
{
    const struct line *line;
    uint8_t *packet;
    while (shown && sent >= shown->lines && sent < 2 * shown->lines && !has_value(&shown->line[sent - shown->lines]))
        sent++;
    if (!shown || sent >= 2 * shown->lines) {
        reply(FWD_RX_HEART);
        return;
    }
    if (sent >= shown->lines) {
        send_value(sent++ - shown->lines);
        return;
    }
    line = &shown->line[sent];
    packet = reply(FWD_RX_FIELDINFO);
    word(packet, 2, shown->id);
    packet[4] = (uint8_t)sent++;
    packet[5] = line->mode;
    word(packet, 6, line->prompt);
    word(packet, 8, line->variable);
    word(packet, 10, (uint16_t)line->min);
    word(packet, 12, (uint16_t)line->max);
    word(packet, 14, (uint16_t)line->def);
}

/* A new value of a line of the page shown, kept within its limits and sent back. */
static void set_value(uint16_t variable, uint16_t value)
{
    for (int l = 0; shown && l < shown->lines; l++) {
        const struct line *line = &shown->line[l];
        int set = (int16_t)value;
        int low = line->mode == FWD_MODE_LIST ? 0 : line->min;
        int high = line->mode == FWD_MODE_LIST ? line->max - line->min : line->max;
        if (line->variable == variable && has_value(line)) {
            values[shown - pages][l] = (int16_t)(set < low ? low : set > high ? high : set);
            send_value(l);
            return;
        }
    }
    reply(FWD_RX_HEART);
}

int rx_answer(const uint8_t *message, uint32_t length, uint8_t *answers)
{
    uint16_t field1 = length >= 4 ? (uint16_t)(message[2] | message[3] << 8) : 0;
    uint16_t field2 = length >= 6 ? (uint16_t)(message[4] | message[5] << 8) : 0;
    uint8_t *packet;
    replies = answers;
    count = 0;
    if (!values_set) {
        for (int p = 0; p < PAGES; p++)
            for (int l = 0; l < pages[p].lines; l++)
                values[p][l] = pages[p].line[l].def - (pages[p].line[l].mode == FWD_MODE_LIST ? pages[p].line[l].min : 0);
        values_set = 1;
    }
    switch (length ? message[0] : FWD_TX_NOCMD) {
    case FWD_TX_REQSES:
        packet = reply(FWD_RX_INITACK);
        word(packet, 2, TYPE_ID);
        packet[4] = FW_MAJOR;
        packet[7] = RX_FWD_VERSION;
        packet = reply(FWD_RX_CAPABILITIES);
        word(packet, 2, CAPABILITIES);
        break;
    case FWD_TX_ACKSES:
        open_page(ROOT_PAGE);
        break;
    case FWD_TX_NAV:
        open_page(field1);
        break;
    case FWD_TX_PRCVD:
    case FWD_TX_LRCVD:
    case FWD_TX_VRCVD:
        send_next();
        break;
    case FWD_TX_FV:
        set_value(field1, field2);
        break;
    case FWD_TX_TERM:
        shown = NULL;
        reply(FWD_RX_TERM);
        break;
    default:
        reply(FWD_RX_HEART);
        break;
    }
    return count;
}
