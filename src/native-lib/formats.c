/* Key formats: Web3 Secret Storage v3 keystores, BIP38 and base58check key text. */
#include <stdlib.h>
#include <string.h>
#include <sodium.h>
#include <openssl/evp.h>
#include "wallet.h"
#include "internal.h"

static const char B58[] = "123456789ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz";

static int aes(const EVP_CIPHER *cipher, int enc, const uint8_t *key, const uint8_t *iv,
               const uint8_t *in, size_t len, uint8_t *out)
{
    EVP_CIPHER_CTX *c = EVP_CIPHER_CTX_new();
    int l1 = 0, l2 = 0;
    int ok = c && EVP_CipherInit_ex(c, cipher, NULL, key, iv, enc) &&
             EVP_CIPHER_CTX_set_padding(c, 0) && EVP_CipherUpdate(c, out, &l1, in, (int)len) &&
             EVP_CipherFinal_ex(c, out + l1, &l2);
    EVP_CIPHER_CTX_free(c);
    return ok;
}

static int scrypt(const wbuf *password, const uint8_t *salt, size_t saltLen, uint64_t n, uint32_t r,
                  uint32_t p, uint8_t *out, size_t outLen)
{
    size_t len;
    char *pw = wb_utf8(password, &len);
    int ok = pw && crypto_pwhash_scryptsalsa208sha256_ll((const uint8_t *)pw, len, salt, saltLen, n, r,
                                                         p, out, outLen) == 0;
    free_secret(pw, len);
    return ok;
}

/* ---- Web3 Secret Storage v3 ---- */

static const EVP_CIPHER *ctr(size_t keyBits)
{
    return keyBits == 128 ? EVP_aes_128_ctr() : keyBits == 256 ? EVP_aes_256_ctr() : NULL;
}

static void keystore_mac(const uint8_t *dk, const uint8_t *ct, size_t ctLen, uint8_t mac[32])
{
    uint8_t *m = malloc(16 + ctLen);
    if (!m)
    {
        memset(mac, 0, 32);
        return;
    }
    memcpy(m, dk + 16, 16);
    memcpy(m + 16, ct, ctLen);
    keccak256(m, 16 + ctLen, mac);
    free_secret(m, 16 + ctLen);
}

static wbuf *keystore_decrypt(const uint8_t *dk, size_t dkLen, const uint8_t *mac, size_t macLen,
                              const uint8_t *iv, size_t ivLen, const uint8_t *ct, size_t ctLen,
                              size_t keyBits)
{
    uint8_t check[32];
    const EVP_CIPHER *cipher = ctr(keyBits);
    if (!cipher || dkLen < keyBits / 8 || dkLen < 32 || macLen != 32 || ivLen != 16)
        return NULL;
    keystore_mac(dk, ct, ctLen, check);
    if (sodium_memcmp(check, mac, 32) != 0)
        return NULL;
    uint8_t *plain = malloc(ctLen ? ctLen : 1);
    wbuf *b = plain && aes(cipher, 1, dk, iv, ct, ctLen, plain) ? wb_new(plain, ctLen) : NULL;
    free_secret(plain, ctLen);
    return b;
}

int keystoreEncryptScrypt(const wbuf *value, const wbuf *password, uint8_t *ciphertext,
                          uint8_t *iv16, uint8_t *salt32, uint8_t *mac32, int64_t n, int32_t r,
                          int32_t p, size_t dkLen, size_t keyBits)
{
    const EVP_CIPHER *cipher = ctr(keyBits);
    if (!value || !cipher || dkLen < 32 || dkLen < keyBits / 8 || n <= 0 || r <= 0 || p <= 0)
        return 0;
    size_t len;
    const uint8_t *plain = wb_data(value, &len);
    uint8_t *dk = malloc(dkLen);
    randombytes_buf(iv16, 16);
    randombytes_buf(salt32, 32);
    int ok = dk && scrypt(password, salt32, 32, (uint64_t)n, (uint32_t)r, (uint32_t)p, dk, dkLen) &&
             aes(cipher, 1, dk, iv16, plain, len, ciphertext);
    if (ok)
        keystore_mac(dk, ciphertext, len, mac32);
    free_secret(dk, dkLen);
    return ok;
}

wbuf *keystoreDecryptScrypt(const wbuf *password, const uint8_t *mac, const uint8_t *iv,
                            size_t ivLen, const uint8_t *ciphertext, size_t ctLen, int64_t n,
                            int32_t r, int32_t p, const uint8_t *salt, size_t saltLen,
                            size_t dkLen, size_t keyBits, size_t macLen)
{
    if (n <= 0 || r <= 0 || p <= 0 || dkLen < 32 || dkLen > 1024)
        return NULL;
    uint8_t *dk = malloc(dkLen);
    wbuf *b = dk && scrypt(password, salt, saltLen, (uint64_t)n, (uint32_t)r, (uint32_t)p, dk, dkLen)
                  ? keystore_decrypt(dk, dkLen, mac, macLen, iv, ivLen, ciphertext, ctLen, keyBits)
                  : NULL;
    free_secret(dk, dkLen);
    return b;
}

wbuf *keystoreDecryptPbkdf2Sha256(const wbuf *password, const uint8_t *mac, const uint8_t *iv,
                                  size_t ivLen, const uint8_t *ciphertext, size_t ctLen, int32_t c,
                                  const uint8_t *salt, size_t saltLen, size_t dkLen,
                                  size_t keyBits, size_t macLen)
{
    if (c <= 0 || dkLen < 32 || dkLen > 1024)
        return NULL;
    size_t len;
    char *pw = wb_utf8(password, &len);
    uint8_t *dk = malloc(dkLen);
    wbuf *b = pw && dk && PKCS5_PBKDF2_HMAC(pw, (int)len, salt, (int)saltLen, c, EVP_sha256(), (int)dkLen, dk)
                  ? keystore_decrypt(dk, dkLen, mac, macLen, iv, ivLen, ciphertext, ctLen, keyBits)
                  : NULL;
    free_secret(pw, len);
    free_secret(dk, dkLen);
    return b;
}

/* ---- base58 ---- */

static size_t b58encode(const uint8_t *in, size_t len, char *out)
{
    uint8_t digits[64] = {0};
    size_t n = 0, zeros = 0, o = 0;
    while (zeros < len && in[zeros] == 0)
        zeros++;
    for (size_t i = zeros; i < len; i++)
    {
        unsigned carry = in[i];
        for (size_t j = 0; j < n; j++)
        {
            carry += (unsigned)digits[j] << 8;
            digits[j] = (uint8_t)(carry % 58);
            carry /= 58;
        }
        while (carry)
        {
            digits[n++] = (uint8_t)(carry % 58);
            carry /= 58;
        }
    }
    for (size_t i = 0; i < zeros; i++)
        out[o++] = '1';
    while (n)
        out[o++] = B58[digits[--n]];
    out[o] = 0;
    return o;
}

/* Decodes base58check text; returns the payload length (checksum removed) or 0. */
static size_t b58check_decode(const char *s, uint8_t *out, size_t cap)
{
    uint8_t tmp[128] = {0}, h[32];
    size_t zeros = 0, k = 0;
    while (s[zeros] == '1')
        zeros++;
    for (const char *c = s; *c; c++)
    {
        const char *d = strchr(B58, *c);
        if (!d)
            return 0;
        unsigned carry = (unsigned)(d - B58);
        for (size_t i = sizeof tmp; i-- > 0;)
        {
            carry += 58u * tmp[i];
            tmp[i] = (uint8_t)carry;
            carry >>= 8;
        }
        if (carry)
            return 0;
    }
    while (k < sizeof tmp && tmp[k] == 0)
        k++;
    size_t len = zeros + sizeof tmp - k;
    if (len < 5 || len > cap + 4)
        return 0;
    memset(out, 0, zeros);
    memcpy(out + zeros, tmp + k, sizeof tmp - k);
    sha256(out, len - 4, h);
    sha256(h, 32, h);
    if (memcmp(h, out + len - 4, 4) != 0)
        return 0;
    return len - 4;
}

static size_t decode_chars(const wbuf *chars, uint8_t *out, size_t cap)
{
    size_t len;
    char *s = chars ? wb_utf8(chars, &len) : NULL;
    size_t n = s ? b58check_decode(s, out, cap) : 0;
    free_secret(s, s ? len : 0);
    return n;
}

wbuf *base58DecodeWif(const wbuf *chars)
{
    uint8_t d[128 + 4];
    size_t n = decode_chars(chars, d, 128);
    wbuf *b = n == 33 || (n == 34 && d[33] == 1) ? wb_new(d + 1, n - 1) : NULL;
    sodium_memzero(d, sizeof d);
    return b;
}

wbuf *base58DecodeExtKey(const wbuf *chars)
{
    uint8_t d[128 + 4];
    size_t n = decode_chars(chars, d, 128);
    wbuf *b = NULL;
    if (n == 78 && d[45] == 0)
    {
        memmove(d + 45, d + 46, 32);
        d[77] = 1;
        b = wb_new(d + 45, 33);
    }
    sodium_memzero(d, sizeof d);
    return b;
}

/* ---- BIP38 (non-EC-multiply) ---- */

static int address_hash(const uint8_t priv[32], int compressed, uint8_t out[4])
{
    uint8_t pub[65], payload[25], h[32];
    char text[40];
    if (!ec_pub(priv, pub, compressed))
        return 0;
    payload[0] = 0;
    hash160(pub, compressed ? 33 : 65, payload + 1);
    sha256(payload, 21, h);
    sha256(h, 32, h);
    memcpy(payload + 21, h, 4);
    size_t len = b58encode(payload, 25, text);
    sha256((const uint8_t *)text, len, h);
    sha256(h, 32, h);
    memcpy(out, h, 4);
    return 1;
}

int bip38FromPrivateKey(uint8_t *out39, const wbuf *key, int compressed, const wbuf *password)
{
    size_t len;
    const uint8_t *k = key ? wb_data(key, &len) : NULL;
    if (!k || len < 32)
        return 0;
    compressed = compressed || (len == 33 && k[32] == 1);
    uint8_t dh[64], x[32];
    out39[0] = 0x01;
    out39[1] = 0x42;
    out39[2] = compressed ? 0xE0 : 0xC0;
    int ok = address_hash(k, compressed, out39 + 3) &&
             scrypt(password, out39 + 3, 4, 16384, 8, 8, dh, 64);
    for (int i = 0; i < 32; i++)
        x[i] = k[i] ^ dh[i];
    ok = ok && aes(EVP_aes_256_ecb(), 1, dh + 32, NULL, x, 32, out39 + 7);
    sodium_memzero(dh, sizeof dh);
    sodium_memzero(x, sizeof x);
    return ok;
}

wbuf *bip38ToPrivateKey(const uint8_t *in39, const wbuf *password)
{
    if (in39[0] != 0x01 || in39[1] != 0x42 || (in39[2] & 0xC0) != 0xC0)
        return NULL;
    int compressed = (in39[2] & 0x20) != 0;
    uint8_t dh[64], key[33], check[4];
    wbuf *b = NULL;
    if (scrypt(password, in39 + 3, 4, 16384, 8, 8, dh, 64) &&
        aes(EVP_aes_256_ecb(), 0, dh + 32, NULL, in39 + 7, 32, key))
    {
        for (int i = 0; i < 32; i++)
            key[i] ^= dh[i];
        key[32] = 1;
        if (address_hash(key, compressed, check) && memcmp(check, in39 + 3, 4) == 0)
            b = wb_new(key, compressed ? 33 : 32);
    }
    sodium_memzero(dh, sizeof dh);
    sodium_memzero(key, sizeof key);
    return b;
}
