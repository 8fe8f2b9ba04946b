/* Stand-in for the host's native zip library cnmigziplib: the one function the add-ons reach,
   UnzipMemoryToFiles, built on libzip. Paths come as UTF-16, as the P/Invoke declares them.
   Returns 0 on success. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <zip.h>

/* Converts a UTF-16 string to a new UTF-8 string. */
static char *to_utf8(const uint16_t *text)
{
    size_t length = 0;
    while (text[length] != 0) {
        length++;
    }
    char *out = malloc(length * 3 + 1);
    size_t used = 0;
    for (size_t i = 0; i < length; i++) {
        uint32_t c = text[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < length) {
            c = 0x10000 + ((c - 0xD800) << 10) + (text[++i] - 0xDC00);
        }
        if (c < 0x80) {
            out[used++] = (char)c;
        } else if (c < 0x800) {
            out[used++] = (char)(0xC0 | (c >> 6));
            out[used++] = (char)(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            out[used++] = (char)(0xE0 | (c >> 12));
            out[used++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[used++] = (char)(0x80 | (c & 0x3F));
        } else {
            out[used++] = (char)(0xF0 | (c >> 18));
            out[used++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[used++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[used++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[used] = 0;
    return out;
}

/* Creates a folder and its parents. */
static int make_dirs(char *path)
{
    for (char *p = path + 1; *p; p++) {
        if (*p == '/') {
            *p = 0;
            int failed = mkdir(path, 0755) != 0 && errno != EEXIST;
            *p = '/';
            if (failed) {
                return -1;
            }
        }
    }
    return mkdir(path, 0755) != 0 && errno != EEXIST ? -1 : 0;
}

/* Writes one entry of the archive below the save folder. */
static int extract_entry(zip_t *archive, zip_uint64_t index, const char *save_path)
{
    const char *name = zip_get_name(archive, index, 0);
    if (name == NULL) {
        return -1;
    }
    char *target = malloc(strlen(save_path) + strlen(name) + 2);
    sprintf(target, "%s/%s", save_path, name);
    size_t length = strlen(target);
    int result = 0;
    if (target[length - 1] == '/') {
        target[length - 1] = 0;
        result = make_dirs(target);
    } else {
        char *slash = strrchr(target, '/');
        *slash = 0;
        result = make_dirs(target);
        *slash = '/';
        zip_file_t *entry = result == 0 ? zip_fopen_index(archive, index, 0) : NULL;
        FILE *file = entry != NULL ? fopen(target, "wb") : NULL;
        if (file == NULL) {
            result = -1;
        } else {
            char buffer[8192];
            zip_int64_t read;
            while ((read = zip_fread(entry, buffer, sizeof buffer)) > 0) {
                if (fwrite(buffer, 1, (size_t)read, file) != (size_t)read) {
                    result = -1;
                    break;
                }
            }
            if (read < 0) {
                result = -1;
            }
            fclose(file);
        }
        if (entry != NULL) {
            zip_fclose(entry);
        }
    }
    free(target);
    return result;
}

/* Unzips an archive held in memory into a folder, which is created if missing. */
int UnzipMemoryToFiles(const void *buffer, unsigned int length, const uint16_t *save_path)
{
    zip_error_t error;
    zip_error_init(&error);
    zip_source_t *source = zip_source_buffer_create(buffer, length, 0, &error);
    zip_t *archive = source == NULL ? NULL : zip_open_from_source(source, ZIP_RDONLY, &error);
    if (archive == NULL) {
        if (source != NULL) {
            zip_source_free(source);
        }
        zip_error_fini(&error);
        return -1;
    }
    char *path = to_utf8(save_path);
    int result = make_dirs(path);
    zip_int64_t count = zip_get_num_entries(archive, 0);
    for (zip_int64_t i = 0; result == 0 && i < count; i++) {
        result = extract_entry(archive, (zip_uint64_t)i, path);
    }
    free(path);
    zip_close(archive);
    zip_error_fini(&error);
    return result;
}
