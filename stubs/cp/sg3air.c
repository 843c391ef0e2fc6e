/*
 * Stand-in for the channel processor (CP) device behind libsg3air (IX12) and libsg3v2air (IX20,
 * built with -DSG3V2): the exports the P/Invoke wrappers LibSg3Protocol and LibSg3v2Protocol
 * declare. There is no wire: the device is a field store that answers a read with what was last
 * written (zero-filled otherwise), runs the firmware its app bundles (or the older one that
 * SG3_FIRMWARE names, until it is updated), holds the model image fields (the default model of a
 * type being the one its app ships), bind, RF, processing state and firmware commands and the
 * operating state (the one SG3_OPS_STATE names until the preflight is done), a student's
 * transmitter linked to the trainer port (if SG3_STUDENT is 1), the factory test
 * done (unless SG3_UNTESTED is set), the switches' numbers of positions and the flight mode the
 * model's flight mode setup gives at their positions, and has a thread
 * that sends runtime data while monitoring is on, telemetry while RF is on and no bind runs, as a
 * completed bind leaves it (link quality, and the packets of the sensors on the model that
 * SG3_TELEMETRY holds), and a receiver's reply to each
 * forward programming message. The transmitter's controls (sticks, switches, trims, buttons) are
 * moved by the host runner through moveControl, and the fields the CP keeps (all but its status,
 * utility and forward programming groups) and the model saved to flash outlive the process in the
 * folder keepFieldsIn names; these two exports are the stand-in's own.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>
#include "sg3air.h"

typedef void (*event_cb)(uint8_t id, void *payload);
typedef void (*fwdpgm_cb)(void *payload);
typedef void (*update_cb)(float progress);
typedef void (*export_cb)(float progress, int err, char *data, int length);

#define FIELD(group, sub) ((uint32_t)(group) | (uint32_t)(sub) << 16)
#define TICK_MS 100
#define TELEMETRY_TICKS 10
#define BIND_TICKS 10
#define MONITOR_HOLD_S 2.0  /* the app renews the monitor field every second */
#define FWD_QUEUE 8
#define EVENT_QUEUE 16
#define SENSORS 4

struct field { uint32_t id; uint32_t length; struct field *next; uint8_t data[]; };

struct __attribute__((packed)) runtime_data {
    uint16_t channels[RT_CHANNELS];
    int16_t outputs[RT_OUTPUTS];
    uint8_t switches[RT_SWITCHES];
    uint8_t trims[RT_TRIMS];
    int16_t custom;
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static struct field *fields[256];
static uint8_t live[IMAGE_SIZE], dump[IMAGE_SIZE], defaults[IMAGE_SIZE];
static event_cb on_event, on_telemetry;
static fwdpgm_cb on_fwdpgm;
static pthread_t device;
static volatile int running;
static int initialized, fw_mode, bind_ticks, link_ticks;
static double monitor_until;
static uint8_t fwd_replies[FWD_QUEUE][PACKET_LENGTH];
static unsigned fwd_head, fwd_tail;
static uint8_t sensors[SENSORS * PACKET_LENGTH];
static int sensor_count;
static uint8_t firmware[3] = FW_VERSION;
static int firmware_known;
static struct runtime_data runtime;
static int16_t glue[GLUE_WORDS];
static struct { uint8_t id, payload[8]; } events[EVENT_QUEUE];
static unsigned event_head, event_tail;
static char store_path[1024];
static uint8_t flash[IMAGE_SIZE];
static int32_t flash_saved;

/* The controls at rest: channels and analog inputs centred, switches and trims at 0. */
__attribute__((constructor)) static void at_rest(void)
{
    for (int i = 0; i < RT_CHANNELS; i++)
        runtime.channels[i] = CHANNEL_CENTRE;
    for (int i = 0; i < GLUE_WORDS; i++)
        glue[i] = GLUE_CENTRE;
}

static double now(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return t.tv_sec + t.tv_nsec / 1e9;
}

/* CRC-32 as IXInterface.CrcUtils.CalculateCRC (IXInterfaceModel) computes it */
static uint32_t crc32(const uint8_t *data, uint32_t length)
{
    uint32_t crc = 0xFFFFFFFF;
    for (uint32_t i = 0; i < length; i++) {
        crc ^= data[i];
        for (int bit = 0; bit < 8; bit++)
            crc = (crc & 1) ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
    }
    return ~crc;
}

uint32_t makeFieldId(uint8_t id, uint8_t idIndex, uint8_t subId, uint8_t subIdIndex)
{
    return id | idIndex << 8 | subId << 16 | (uint32_t)subIdIndex << 24;
}

static struct field *find(uint32_t id)
{
    struct field *f = fields[(id ^ id >> 16) & 0xFF];
    while (f && f->id != id)
        f = f->next;
    return f;
}

static void put(uint32_t id, const void *data, uint32_t length)
{
    struct field **slot = &fields[(id ^ id >> 16) & 0xFF], *f = find(id);
    if (f && f->length != length) {
        while (*slot != f)
            slot = &(*slot)->next;
        *slot = f->next;
        free(f);
        f = NULL;
    }
    if (!f) {
        f = malloc(sizeof *f + length);
        f->id = id;
        f->length = length;
        f->next = *slot;
        *slot = f;
    }
    memcpy(f->data, data, length);
}

static uint8_t get_byte(uint32_t id)
{
    struct field *f = find(id);
    return f && f->length ? f->data[0] : 0;
}

/* The model image is moved in chunks of one length: chunk n sits at n times that length. */
static uint8_t *chunk(uint8_t *image, uint32_t id, uint32_t length)
{
    uint32_t offset = (id >> 24) * length;
    return offset + length <= IMAGE_SIZE ? image + offset : NULL;
}

int readField(uint32_t fieldID, void *data, uint32_t dataLen, uint32_t timeoutMs)
{
    static const uint8_t switch_positions[] = SWITCH_POSITIONS;
    const uint8_t *source = NULL;
    uint32_t have = 0, crc;
    struct field *f;
    if (!initialized)
        return SG3_NOT_INITIALIZED;
    pthread_mutex_lock(&lock);
    switch (fieldID & 0x00FFFFFF) {
    case FIELD(GROUP_CP_UTILITY, SUB_CPROC_DUMP):
    case FIELD(GROUP_CP_UTILITY, SUB_CPROC_DEFAULT_PULL):
        source = chunk((fieldID >> 16 & 0xFF) == SUB_CPROC_DUMP ? live : defaults, fieldID, dataLen);
        if (!source) {
            pthread_mutex_unlock(&lock);
            return SG3_UNKNOWN_FIELD;
        }
        have = dataLen;
        break;
    case FIELD(GROUP_CP_UTILITY, SUB_CPROC_GET_DUMP_CRC):
    case FIELD(GROUP_CP_UTILITY, SUB_CPROC_GET_DEF_PULL_CRC):
    case FIELD(GROUP_2CPU_GENERAL, SUB_CM2CPU_GEN_CP_CRC):
        crc = crc32((fieldID & 0xFF) == GROUP_2CPU_GENERAL ? live
                    : (fieldID >> 16 & 0xFF) == SUB_CPROC_GET_DUMP_CRC ? dump : defaults, IMAGE_SIZE);
        source = (const uint8_t *)&crc;
        have = sizeof crc;
        break;
    case FIELD(GROUP_DIGITAL, SUB_DIGITAL_POSITIONS):
        source = switch_positions;
        have = sizeof switch_positions;
        break;
    default:
        if ((f = find(fieldID))) {
            source = f->data;
            have = f->length;
        }
    }
    memset(data, 0, dataLen);
    if (source)
        memcpy(data, source, have < dataLen ? have : dataLen);
    pthread_mutex_unlock(&lock);
    return (int)dataLen;
}

/* A field of the system configuration record is also that part of the record. */
static void txcfg_part(uint32_t id, const void *data, uint32_t length)
{
    uint8_t record[TXCFG_RECORD_SIZE] = { 0 };
    uint32_t sub = id >> 16 & 0xFF, record_id = FIELD(GROUP_TX_SYSTEM_CONFIG, SUB_TXCFG_RECORD);
    uint32_t at = sub == SUB_TXCFG_STICKMODE ? TXCFG_STICKMODE_AT : sub == SUB_TXCFG_USERNAME ? TXCFG_USERNAME_AT : TXCFG_LANGUAGE_AT;
    uint32_t room = sub == SUB_TXCFG_USERNAME ? TXCFG_USERNAME_SIZE : 1;
    struct field *f = find(record_id);
    if (f)
        memcpy(record, f->data, f->length < sizeof record ? f->length : sizeof record);
    memset(record + at, 0, room);
    memcpy(record + at, data, length < room ? length : room);
    put(record_id, record, sizeof record);
}

/*
 * The default model of a type: the image the app ships for it (DEFAULTS_DIR/def<Type>.json,
 * {"Data":"<base64>"}), which its test screen pulls from a device to write that file
 * (TestFragment, AirWareUI); an empty model of the type when there is none.
 */
static void load_default(uint8_t type)
{
    static const char *names[] = { "Acro", "Heli", "Sail", "Multi" }, digits[] =
        "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    char path[1024], *text = NULL, *at = NULL;
    const char *digit;
    uint32_t length = 0, bits = 0, value = 0;
    FILE *file;
    long size;
    memset(defaults, 0, IMAGE_SIZE);
    defaults[0] = type;
    snprintf(path, sizeof path, "%s/def%s.json", DEFAULTS_DIR, type < 4 ? names[type] : "");
    if ((file = fopen(path, "rb"))) {
        fseek(file, 0, SEEK_END);
        size = ftell(file);
        rewind(file);
        text = calloc(size + 1, 1);
        if (fread(text, 1, size, file) == (size_t)size)
            at = strstr(text, "\"Data\":\"");
        fclose(file);
    }
    for (at = at ? at + 8 : NULL; at && *at && (digit = strchr(digits, *at)) && length < IMAGE_SIZE; at++) {
        value = value << 6 | (uint32_t)(digit - digits);
        bits += 6;
        if (bits >= 8) {
            bits -= 8;
            defaults[length++] = (uint8_t)(value >> bits);
        }
    }
    free(text);
}

/* The fields the CP keeps: all but those it measures or moves anew (status, utility, forward
   programming). */
static int kept(uint32_t id)
{
    uint8_t group = id & 0xFF;
    return group != GROUP_STATUS_INFO && group != GROUP_CP_UTILITY && group != GROUP_FORWARD_PROGRAMMING;
}

/*
 * The kept fields and the model saved to flash, in the device folder (when one is named): whether
 * a model was saved (i32), the model image if so, then each field's id, length (u32) and bytes.
 * A new file is renamed over the old one, so a process that ends mid-write keeps the last whole.
 */
static void store(void)
{
    char path[sizeof store_path + 4];
    FILE *file;
    if (!*store_path)
        return;
    snprintf(path, sizeof path, "%s.new", store_path);
    if (!(file = fopen(path, "wb")))
        return;
    fwrite(&flash_saved, sizeof flash_saved, 1, file);
    if (flash_saved)
        fwrite(flash, IMAGE_SIZE, 1, file);
    for (int i = 0; i < 256; i++)
        for (struct field *f = fields[i]; f; f = f->next)
            if (kept(f->id)) {
                fwrite(&f->id, sizeof f->id, 1, file);
                fwrite(&f->length, sizeof f->length, 1, file);
                fwrite(f->data, 1, f->length, file);
            }
    if (fclose(file) == 0)
        rename(path, store_path);
}

/* The device folder: what the CP kept there comes back, and what it keeps from now on goes there. */
void keepFieldsIn(const char *folder)
{
    uint32_t header[2];
    uint8_t *data;
    FILE *file;
    snprintf(store_path, sizeof store_path, "%s/cp-fields", folder);
    if (!(file = fopen(store_path, "rb")))
        return;
    pthread_mutex_lock(&lock);
    if (fread(&flash_saved, sizeof flash_saved, 1, file) == 1 && flash_saved && fread(flash, IMAGE_SIZE, 1, file) == 1)
        memcpy(live, flash, IMAGE_SIZE);
    while (fread(header, sizeof header, 1, file) == 1 && (data = malloc(header[1] + 1))) {
        if (fread(data, 1, header[1], file) == header[1])
            put(header[0], data, header[1]);
        free(data);
    }
    /* the firmware it was updated to */
    if ((firmware_known = find(FIELD(GROUP_IDENTIFICATION, SUB_IDENT_FW_MAJOR)) != NULL))
        for (int i = 0; i < 3; i++)
            firmware[i] = get_byte(FIELD(GROUP_IDENTIFICATION, SUB_IDENT_FW_MAJOR + i));
    pthread_mutex_unlock(&lock);
    fclose(file);
}

static void flight_mode_now(void);

static int write_field(uint32_t id, const void *data, uint32_t length)
{
    const uint8_t *bytes = data;
    uint8_t *target;
    if (!initialized)
        return SG3_NOT_INITIALIZED;
    pthread_mutex_lock(&lock);
    /* a trim's record (its device the group index) is that record of the model */
    if ((id & 0x00FF00FF) == FIELD(GROUP_TRIM, SUB_TRIM_RECORD) && (id >> 8 & 0xFF) - TRIM_RECORD_FIRST < TRIM_RECORDS
        && length == TRIM_RECORD_SIZE)
        memcpy(live + TRIM_RECORDS_AT + ((id >> 8 & 0xFF) - TRIM_RECORD_FIRST) * TRIM_RECORD_SIZE, data, length);
    /* so is a stick's centre report */
    if ((id & 0x00FF00FF) == FIELD(GROUP_CENTER_REPORT, SUB_CENTER_REPORT_RECORD)
        && (id >> 8 & 0xFF) - DEVICE_FIRST_ANALOG < CENTER_REPORTS && length == CENTER_REPORT_SIZE)
        memcpy(live + CENTER_REPORTS_AT + ((id >> 8 & 0xFF) - DEVICE_FIRST_ANALOG) * CENTER_REPORT_SIZE, data, length);
    /* so is the flight mode record */
    if ((id & 0x00FFFFFF) == FIELD(GROUP_FMODE, SUB_FMODE_RECORD) && length == FMODE_SIZE)
        memcpy(live + FMODE_AT, data, length);
    switch (id & 0x00FFFFFF) {
    case FIELD(GROUP_CP_UTILITY, SUB_CPROC_DUMP):
        target = chunk(dump, id, length);
        if (target)
            memcpy(target, data, length);
        pthread_mutex_unlock(&lock);
        return target ? SG3_SUCCESS : SG3_UNKNOWN_FIELD;
    case FIELD(GROUP_CP_UTILITY, SUB_CPROC_APPLY_DUMP):
        memcpy(live, dump, IMAGE_SIZE);
        break;
    case FIELD(GROUP_CP_UTILITY, SUB_CPROC_START_DEF_PULL):
        /* the type is the first byte (IX12) or word (IX20) */
        load_default(length ? bytes[0] : 0);
        break;
    case FIELD(GROUP_STATUS_INFO, SUB_STAT_PREFLIGHT_DONE):
        put(FIELD(GROUP_STATUS_INFO, SUB_STAT_OPS_STATE), &(uint8_t){ OPS_FRONT_END }, 1);
        break;
    case FIELD(GROUP_STATUS_INFO, SUB_STAT_RUNTIME_MONITOR):
        monitor_until = length && bytes[0] != MONITOR_NONE ? now() + MONITOR_HOLD_S : 0;
        break;
    case FIELD(GROUP_FORWARD_PROGRAMMING, SUB_FWDPGM_SIMPLE_MESSAGE): {
        /* the receiver behind the link answers (rx.c); its replies wait for the device thread */
        uint8_t replies[RX_REPLIES * PACKET_LENGTH];
        for (int i = 0, n = rx_answer(bytes, length, replies); i < n && fwd_tail - fwd_head < FWD_QUEUE; i++)
            memcpy(fwd_replies[fwd_tail++ % FWD_QUEUE], replies + i * PACKET_LENGTH, PACKET_LENGTH);
        break;
    }
    case FIELD(GROUP_TX_SYSTEM_CONFIG, SUB_TXCFG_STICKMODE):
    case FIELD(GROUP_TX_SYSTEM_CONFIG, SUB_TXCFG_USERNAME):
    case FIELD(GROUP_TX_SYSTEM_CONFIG, SUB_TXCFG_LANGUAGE):
        txcfg_part(id, data, length);
        break;
    }
    put(id, data, length);
    if (kept(id))
        store();
    flight_mode_now();
    pthread_mutex_unlock(&lock);
    return SG3_SUCCESS;
}

/* Whether one of the model's switch warnings holds at the switches' positions. */
static int switch_warning_holds(const struct field *warnings)
{
    for (uint32_t at = 0; at + SWITCH_WARNING_SIZE <= warnings->length; at += SWITCH_WARNING_SIZE) {
        const uint8_t *w = warnings->data + at;
        uint32_t device = SWITCH_WARNING_SIZE == 5 ? w[0] | w[1] << 8 : w[0];
        uint32_t mask = w[SWITCH_WARNING_SIZE - 2] | w[SWITCH_WARNING_SIZE - 1] << 8;
        uint32_t slot = device - DEVICE_FIRST_SWITCH;
        if (device && slot < RT_SWITCHES && (mask >> runtime.switches[slot] & 1))
            return 1;
    }
    return 0;
}

static void *device_main(void *unused)
{
    struct runtime_data now_data;
    uint8_t packet[PACKET_LENGTH], reply[PACKET_LENGTH], event[sizeof events[0]];
    unsigned tick = 0;
    int monitoring, rf, has_reply, has_event;
    struct field *warnings;
    while (running) {
        usleep(TICK_MS * 1000);
        tick++;
        do {
            pthread_mutex_lock(&lock);
            has_reply = fwd_head != fwd_tail;
            if (has_reply)
                memcpy(reply, fwd_replies[fwd_head++ % FWD_QUEUE], PACKET_LENGTH);
            pthread_mutex_unlock(&lock);
            if (has_reply && on_fwdpgm)
                on_fwdpgm(reply);
        } while (has_reply);
        /* the controls' events, in the order they were moved */
        do {
            pthread_mutex_lock(&lock);
            has_event = event_head != event_tail;
            if (has_event)
                memcpy(event, &events[event_head++ % EVENT_QUEUE], sizeof event);
            pthread_mutex_unlock(&lock);
            if (has_event && on_event)
                on_event(event[0], event + 1);
        } while (has_event);

        pthread_mutex_lock(&lock);
        if (bind_ticks && --bind_ticks == 0) {
            uint8_t state = BIND_STATE_BOUND, type = BIND_TYPE_DSM3_2048_11;
            put(FIELD(GROUP_STATUS_INFO, SUB_STAT_BIND_STATUS), &state, 1);
            put(FIELD(GROUP_STATUS_INFO, SUB_STAT_BIND_TYPE), &type, 1);
            link_ticks = BIND_TICKS;
        }
        /* the receiver's link is down while it binds and up a second after: RF is on, so its packets flow */
        if (link_ticks && --link_ticks == 0)
            put(FIELD(GROUP_STATUS_INFO, SUB_STAT_RF_MODE), &(uint8_t){ 1 }, 1);
        /* the start-up warnings end, for the checklist, once none of the model's switch warnings holds */
        warnings = find(FIELD(GROUP_SWITCH_WARNING, SUB_SWITCH_WARNINGS));
        if (get_byte(FIELD(GROUP_STATUS_INFO, SUB_STAT_OPS_STATE)) == OPS_WARNINGS && warnings && !switch_warning_holds(warnings))
            put(FIELD(GROUP_STATUS_INFO, SUB_STAT_OPS_STATE), &(uint8_t){ OPS_CHECKLIST }, 1);
        monitoring = now() < monitor_until;
        rf = !bind_ticks && !link_ticks && get_byte(FIELD(GROUP_STATUS_INFO, SUB_STAT_RF_MODE));
        now_data = runtime;
        pthread_mutex_unlock(&lock);

        /* the sticks, switches and trims where they are */
        if (monitoring && on_event)
            on_event(RUNTIME_EVENT, &now_data);
        /* link quality of a perfect link: no fades, lost frames or holds, no receiver voltage;
           then each sensor's packet a tick after the one before, as the link relays them */
        if (rf && tick % TELEMETRY_TICKS == 0 && on_telemetry) {
            memset(packet, 0, PACKET_LENGTH);
            packet[0] = PACKET_QOS;
            packet[1] = NO_SECONDARY_ID;
            packet[14] = packet[15] = 0xFF;
            on_telemetry(PACKET_QOS, packet);
        } else if (rf && tick % TELEMETRY_TICKS <= sensor_count && on_telemetry) {
            memcpy(packet, sensors + (tick % TELEMETRY_TICKS - 1) * PACKET_LENGTH, PACKET_LENGTH);
            on_telemetry(packet[0], packet);
        }
    }
    return unused;
}

/*
 * The sensors on the model: SG3_TELEMETRY holds the packets they send (hex, 16 bytes each, commas
 * and spaces between them skipped), sent after the link quality packet.
 */
static void read_sensors(void)
{
    const char *hex = getenv("SG3_TELEMETRY");
    unsigned value, length = 0;
    for (; hex && *hex && length < sizeof sensors; hex++) {
        if (*hex == ',' || *hex == ' ')
            continue;
        if (sscanf(hex++, "%2x", &value) != 1)
            break;
        sensors[length++] = value;
    }
    sensor_count = length / PACKET_LENGTH;
}

/* The firmware version in the identification fields (major, minor, build). */
static void report_firmware(void)
{
    pthread_mutex_lock(&lock);
    for (int i = 0; i < 3; i++)
        put(FIELD(GROUP_IDENTIFICATION, SUB_IDENT_FW_MAJOR + i), &firmware[i], 1);
    store();
    pthread_mutex_unlock(&lock);
}

static int start(event_cb events, event_cb telemetry)
{
    const char *older = getenv("SG3_FIRMWARE"), *state = getenv("SG3_OPS_STATE"), *student = getenv("SG3_STUDENT");
    on_event = events;
    on_telemetry = telemetry;
    initialized = 1;
    read_sensors();
    /* a device that still runs an older firmware ("major.minor.build") until it is updated */
    if (!firmware_known && older)
        sscanf(older, "%hhu.%hhu.%hhu", &firmware[0], &firmware[1], &firmware[2]);
    firmware_known = 1;
    report_firmware();
    /* a model that starts in the operating state SG3_OPS_STATE names (e.g. its preflight checklist) */
    if (state) {
        pthread_mutex_lock(&lock);
        put(FIELD(GROUP_STATUS_INFO, SUB_STAT_OPS_STATE), &(uint8_t){ atoi(state) }, 1);
        pthread_mutex_unlock(&lock);
    }
    /* a student's transmitter linked to the trainer port: the trainer status reads 1 */
    if (student && atoi(student) == 1) {
        pthread_mutex_lock(&lock);
        put(FIELD(GROUP_STATUS_INFO, SUB_STAT_TRAINER_STATUS), &(uint8_t){ 1 }, 1);
        pthread_mutex_unlock(&lock);
    }
    /* a device that passed its factory test, unless SG3_UNTESTED is set */
    if (!getenv("SG3_UNTESTED")) {
        pthread_mutex_lock(&lock);
        put(FIELD(GROUP_DEBUG_MEMORY_ACCESS, SUB_FACTORY_TEST_DONE), &(uint32_t){ 1 }, 4);
        pthread_mutex_unlock(&lock);
    }
    if (!running) {
        running = 1;
        pthread_create(&device, NULL, device_main, NULL);
    }
    return SG3_SUCCESS;
}

int initLibSG3(const char *portName, int baudrate, event_cb callback, event_cb telemetryCallback)
{
    return start(callback, telemetryCallback);
}

int initLibSG3_Ex(const char *uartPortName, int uartBaudRate, const char *usbPortName, int usbBaudRate,
                  event_cb callback, event_cb telemetryCallback)
{
    return start(callback, telemetryCallback);
}

int initLibSG3_Ex2(const char *uartPortName, int uartBaudRate, const char *usbPortName, const char *usbPortName2,
                   int usbBaudRate, event_cb callback, event_cb telemetryCallback)
{
    return start(callback, telemetryCallback);
}

int setForwardProgrammingCallback(fwdpgm_cb callback)
{
    on_fwdpgm = callback;
    return SG3_SUCCESS;
}

void termLibSG3(void)
{
    if (running) {
        running = 0;
        if (pthread_equal(device, pthread_self()))
            pthread_detach(device);
        else
            pthread_join(device, NULL);
    }
    initialized = 0;
    on_event = on_telemetry = NULL;
    on_fwdpgm = NULL;
}

void refreshLibSG3(void)
{
}

int getSG3LibraryVersion(uint8_t *major, uint8_t *minor, uint8_t *build)
{
    *major = *minor = *build = 0;
    return SG3_SUCCESS;
}

int getSG3AirLibraryVersion(uint8_t *major, uint8_t *minor, uint8_t *build)
{
    return getSG3LibraryVersion(major, minor, build);
}

int getSG3ProtocolVersion(uint8_t *version, int32_t *local)
{
    *version = 0;
    *local = 0;
    return SG3_SUCCESS;
}

int startBind(void)
{
    uint8_t state = BIND_STATE_BINDING;
    int result = write_field(FIELD(GROUP_STATUS_INFO, SUB_STAT_BIND_STATUS), &state, 1);
    pthread_mutex_lock(&lock);
    bind_ticks = BIND_TICKS;
    pthread_mutex_unlock(&lock);
    return result;
}

int enableRFCommunications(int32_t enabled)
{
    uint8_t mode = enabled != 0;
    return write_field(FIELD(GROUP_STATUS_INFO, SUB_STAT_RF_MODE), &mode, 1);
}

int setProcessingState(uint8_t newState)
{
    return write_field(FIELD(GROUP_STATUS_INFO, SUB_STAT_PROCESSING_STATE), &newState, 1);
}

int saveModelToFlash(void)
{
    if (!initialized)
        return SG3_NOT_INITIALIZED;
    pthread_mutex_lock(&lock);
    memcpy(flash, live, IMAGE_SIZE);
    flash_saved = 1;
    store();
    pthread_mutex_unlock(&lock);
    return SG3_SUCCESS;
}

int resetCP(void)
{
    fw_mode = FW_MODE_APPLICATION;
    return SG3_SUCCESS;
}

int executeBootloader(void)
{
    fw_mode = FW_MODE_BOOTLOADER;
    return SG3_SUCCESS;
}

int getFWMode(void)
{
    return fw_mode;
}

int checkForBootloader(void)
{
    return fw_mode == FW_MODE_BOOTLOADER ? SG3_SUCCESS : SG3_OPERATION_FAILED;
}

/* The new firmware (the one the app bundles) is taken in ten steps, then runs. */
int updateUsingSaxFile(const uint8_t *fileContents, uint32_t fileSize, update_cb progressCallback)
{
    uint8_t bundled[] = FW_VERSION;
    for (int step = 1; step <= 10; step++)
        if (progressCallback)
            progressCallback(step / 10.0f);
    fw_mode = FW_MODE_APPLICATION;
    memcpy(firmware, bundled, sizeof firmware);
    report_firmware();
    return SG3_SUCCESS;
}

#ifdef SG3V2
int writeFieldMulti(uint32_t fieldID, const void *data, uint32_t dataLen, uint32_t timeoutMs)
#else
int writeFieldMulti(uint32_t fieldID, const void *data, uint8_t dataLen, uint32_t timeoutMs)
#endif
{
    return write_field(fieldID, data, dataLen);
}

int writeFieldMultiNoResponse(uint32_t fieldID, const void *data, uint8_t dataLen)
{
    return write_field(fieldID, data, dataLen);
}

#define SCALAR(name, type) \
    int writeField##name(uint32_t fieldID, type inData, uint32_t timeoutMs) \
    { return write_field(fieldID, &inData, sizeof inData); } \
    int readField##name(uint32_t fieldID, type *value, uint32_t timeoutMs) \
    { return readField(fieldID, value, sizeof *value, timeoutMs); }
SCALAR(Byte, uint8_t)
SCALAR(SByte, int8_t)
SCALAR(Word, uint16_t)
SCALAR(SWord, int16_t)
SCALAR(DWord, uint32_t)
SCALAR(SDWord, int32_t)

int writeFieldByteNoResponse(uint32_t fieldID, uint8_t inData, uint32_t timeoutMs)
{
    return write_field(fieldID, &inData, 1);
}

/*
 * Legacy model files, in the stand-in's own text form: an 11-character first line, a blank
 * 17-character image name (the exporter cuts both to its own layout), the name, then the IX12
 * image and the trims in hex.
 */
int exportLegacyModelFile(const uint8_t *cpStruct, const uint8_t *trimClicks, const char *pModelName,
                          const char *pTmpDir, export_cb progressCallback)
{
    size_t size = 64 + strlen(pModelName) + 2 * (LEGACY_CP_SIZE + LEGACY_TRIM_SIZE);
    char *text = malloc(size), *end;
    end = text + sprintf(text, "SG3 MODEL\r\n%17s\r\nName=\"%s\"\r\nCP=", "", pModelName);
    for (int i = 0; i < LEGACY_CP_SIZE; i++)
        end += sprintf(end, "%02X", cpStruct[i]);
    end += sprintf(end, "\r\nTrims=");
    for (int i = 0; i < LEGACY_TRIM_SIZE; i++)
        end += sprintf(end, "%02X", trimClicks[i]);
    end += sprintf(end, "\r\n");
    if (progressCallback) {
        progressCallback(0.5f, SG3_SUCCESS, NULL, 0);
        progressCallback(1.0f, SG3_SUCCESS, text, (int)(end - text));
    }
    free(text);
    return SG3_SUCCESS;
}

static int unhex(const uint8_t *file, int fileLength, const char *key, uint8_t *out, int length)
{
    int keyLength = strlen(key);
    for (int at = 0; at + keyLength <= fileLength; at++) {
        if (memcmp(file + at, key, keyLength))
            continue;
        at += keyLength;
        for (int i = 0; i < length; i++, at += 2) {
            unsigned value;
            if (at + 2 > fileLength || sscanf((const char *)file + at, "%2x", &value) != 1)
                return 0;
            out[i] = value;
        }
        return 1;
    }
    return 0;
}

static int import_legacy(const uint8_t *file, int fileLength, uint8_t *cpStruct, int cpStructLength,
                         uint8_t *trimData, int trimDataLength)
{
    int cpLength = cpStructLength < LEGACY_CP_SIZE ? cpStructLength : LEGACY_CP_SIZE;
    int trimLength = trimDataLength < LEGACY_TRIM_SIZE ? trimDataLength : LEGACY_TRIM_SIZE;
    memset(cpStruct, 0, cpStructLength);
    memset(trimData, 0, trimDataLength);
    return unhex(file, fileLength, "\nCP=", cpStruct, cpLength)
        && unhex(file, fileLength, "\nTrims=", trimData, trimLength) ? SG3_SUCCESS : SG3_OPERATION_FAILED;
}

#ifdef SG3V2
int importLegacyModelFile(const uint8_t *file, int fileLength, const char *pTmpDir, uint8_t *cpStruct,
                          int cpStructLength, uint8_t *trimData, int trimDataLength, uint8_t *xplusEnabled)
{
    *xplusEnabled = 0;
    return import_legacy(file, fileLength, cpStruct, cpStructLength, trimData, trimDataLength);
}
#else
int importLegacyModelFile(const uint8_t *file, int fileLength, const char *pTmpDir, uint8_t *cpStruct,
                          int cpStructLength, uint8_t *trimData, int trimDataLength)
{
    return import_legacy(file, fileLength, cpStruct, cpStructLength, trimData, trimDataLength);
}
#endif

/* An event for the device thread to send; the lock is held. */
static void queue_event(uint8_t id, const void *payload, size_t length)
{
    if (event_tail - event_head < EVENT_QUEUE) {
        memset(&events[event_tail % EVENT_QUEUE], 0, sizeof events[0]);
        events[event_tail % EVENT_QUEUE].id = id;
        memcpy(events[event_tail++ % EVENT_QUEUE].payload, payload, length);
    }
}

/* A field of the status group at a device's number (its index). */
static uint32_t device_field(uint8_t sub, uint32_t device)
{
    return FIELD(GROUP_STATUS_INFO, sub) | (device & 0xFF) << 24;
}

/* An analog input (slot from the first) moved to output to: one whose centre report's alarm is set
   in the model reports passing through its centre (from one side to the other, or onto it). */
static void centre_report(uint32_t slot, int16_t to)
{
    int16_t from = slot < CENTER_REPORTS ? runtime.outputs[slot] : 0;
    if (from && (!to || (from < 0) != (to < 0)) && live[CENTER_REPORTS_AT + slot * CENTER_REPORT_SIZE])
        queue_event(EVENT_CENTER_REPORT, &(uint8_t){ DEVICE_FIRST_ANALOG + slot }, 1);
}

/*
 * The flight mode the model's flight mode setup in the image gives at the switches' positions; the
 * lock is held. When it changes, it is the flight mode's position and its event is sent.
 */
static void flight_mode_now(void)
{
    static uint8_t reported;
    const uint8_t *record = live + FMODE_AT;
    int at[4], mode;
    /* each switch's position, the third for any past it; -1 for no switch */
    for (int i = 0; i < 4; i++) {
        uint32_t slot = (FMODE_SWITCH_SIZE == 2 ? record[2 * i] | record[2 * i + 1] << 8 : record[i]) - DEVICE_FIRST_SWITCH;
        at[i] = slot < RT_SWITCHES ? (runtime.switches[slot] < 2 ? runtime.switches[slot] : 2) : -1;
    }
    mode = record[FMODE_TABLE_IN + (at[0] > 0 ? at[0] : 0) * FMODE_COLUMNS + (at[1] > 0 ? at[1] : 0)
                  + (live[0] != MODEL_HELI && at[2] > 0 ? 3 : 0)];
    if (live[0] == MODEL_HELI && at[2] >= 0 && (record[FMODE_ACTIVE_IN] | record[FMODE_ACTIVE_IN + 1] << 8) >> at[2] & 1)
        mode = 0;
    if (live[0] == MODEL_SAIL && at[3] >= 0 && record[FMODE_PRIORITY_IN + at[3]] != FMODE_NO_PRIORITY)
        mode = record[FMODE_PRIORITY_IN + at[3]];
    if (mode != reported) {
        reported = (uint8_t)mode;
        put(device_field(SUB_STAT_POSITION, FMODE_DEVICE), &reported, 1);
        queue_event(EVENT_FLIGHT_MODE_CHANGED, &reported, 1);
    }
}

/*
 * The host runner moves a control (CONTROL_*), named by its device's number: the runtime data,
 * the fields the app reads (position, output value, switch status, the raw values the calibration
 * reads) and the event the CP sends (ButtonClickArgs, ButtonClickArgsEx from number 256 up,
 * TouchEventArgs, TrimEventArgs, packed as EventArgs.cs of Shared says; a trim's percent is its clicks
 * of its step in the model image). The channels stay centred (nothing is mixed) and an analog input
 * is no switch.
 */
int moveControl(int control, uint32_t device, int value)
{
    /* the glue word of each analog input: the sticks where mode 2 puts them, the right knob, the sliders */
    static const int8_t glue_word[] = { 1, 4, 3, 2, -1, 0, 5, 6 };
    uint32_t slot;
    int16_t word = (int16_t)value, trim[3] = { word, word, word };
    uint8_t bytes[7];
    pthread_mutex_lock(&lock);
    switch (control) {
    case CONTROL_STICK:
        slot = device - DEVICE_FIRST_ANALOG;
        word = (int16_t)(value * OUTPUT_FULL / 100);
        centre_report(slot, word);
        if (slot < RT_OUTPUTS)
            runtime.outputs[slot] = word;
        if (slot < sizeof glue_word && glue_word[slot] >= 0) {
            glue[glue_word[slot]] = (int16_t)(GLUE_CENTRE + value * GLUE_PER_PERCENT);
            put(FIELD(GROUP_STATUS_INFO, SUB_STAT_GLUE_DATA), glue, sizeof glue);
        }
        put(device_field(SUB_STAT_OUTPUT_VALUE, device), &word, sizeof word);
        break;
    case CONTROL_SWITCH:
        /* a switch reports its position as a button does */
        slot = device - DEVICE_FIRST_SWITCH;
        if (slot < RT_SWITCHES) {
            runtime.switches[slot] = (uint8_t)value;
            put(FIELD(GROUP_STATUS_INFO, SUB_STAT_CUR_SWITCHES), runtime.switches, RT_SWITCHES);
        }
        /* fall through */
    case CONTROL_BUTTON:
#ifdef SG3V2
        /* a touch sensor tells its switch's position with the touch */
        if ((slot = device - DEVICE_FIRST_TOUCH) < RT_SWITCHES) {
            bytes[0] = device & 0xFF, bytes[1] = device >> 8, bytes[2] = value, bytes[3] = 0, bytes[4] = runtime.switches[slot];
            queue_event(EVENT_TOUCH, bytes, 5);
            break;
        }
#endif
        put(device_field(device < 256 ? SUB_STAT_POSITION : SUB_STAT_POSITION_EXT, device), &(uint8_t){ value }, 1);
        if (device < 256)
            queue_event(EVENT_BUTTON_CLICK, (uint8_t[]){ device, value }, 2);
        else
            queue_event(EVENT_BUTTON_CLICK_EX, (uint16_t[]){ device, value }, 4);
        break;
    case CONTROL_TRIM:
        slot = device - DEVICE_FIRST_TRIM;
        if (slot < RT_TRIMS)
            runtime.trims[slot] = (uint8_t)value;
        if (slot < TRIM_RECORDS) {
            word = live[TRIM_RECORDS_AT + slot * TRIM_RECORD_SIZE + TRIM_STEP_IN];
            trim[2] = (int16_t)(value * (word >= TRIM_FIXED_STEPS ? TRIM_TRAVEL : word * TRIM_STEP_SCALE) * 100 / TRIM_TRAVEL);
        }
        bytes[0] = (uint8_t)device;
        memcpy(bytes + 1, trim, sizeof trim);
        queue_event(EVENT_TRIM_CLICK, bytes, sizeof bytes);
        break;
    case CONTROL_POWER:
        queue_event(value == 2 ? EVENT_POWER_DOUBLE_CLICK : EVENT_POWER_BUTTON, &(uint8_t){ value }, 1);
        break;
    }
    if (control == CONTROL_SWITCH)
        flight_mode_now();
    pthread_mutex_unlock(&lock);
    return SG3_SUCCESS;
}
