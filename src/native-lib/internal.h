/* Helpers shared between wallet.c and formats.c (not exported to C#). */
#ifndef WALLET_INTERNAL_H
#define WALLET_INTERNAL_H

#include <secp256k1.h>

#define HIDDEN __attribute__((visibility("hidden")))

HIDDEN extern secp256k1_context *ctx;
HIDDEN wbuf *wb_new(const void *data, size_t len);
HIDDEN wbuf *wb_pub(wbuf *b, int pub); /* marks b as made (1) or not (0) as a public key */
HIDDEN const uint8_t *wb_data(const wbuf *b, size_t *len);
HIDDEN char *wb_utf8(const wbuf *b, size_t *outLen); /* malloc'd NUL-terminated UTF-8 of a char buffer */
HIDDEN void free_secret(void *p, size_t len);
HIDDEN int take_key(wbuf *key, int fresh, uint8_t out[32]);
HIDDEN int ec_pub(const uint8_t priv[32], uint8_t *out, int compressed);
HIDDEN void keccak256(const uint8_t *data, size_t len, uint8_t out[32]);
HIDDEN void sha256(const uint8_t *data, size_t len, uint8_t out[32]);
HIDDEN void hash160(const uint8_t *data, size_t len, uint8_t out[20]);

#endif
