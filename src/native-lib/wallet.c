/* The native wallet library: buffers, hashes, BIP39, BIP32 / SLIP-0010 and secp256k1 / Ed25519
   keys and signatures. Key formats (keystore, BIP38, base58) are in formats.c. */
#include <stdlib.h>
#include <string.h>
#include <math.h>
#include <secp256k1.h>
#include <secp256k1_recovery.h>
#include <sodium.h>
#include <openssl/evp.h>
#include <openssl/hmac.h>
#include "wallet.h"
#include "internal.h"

#define MAX_BUFFER 65536

__asm__(".section .rodata\n.global bip39_text\n.hidden bip39_text\nbip39_text:\n"
        ".incbin \"bip39-english.txt\"\n.byte 0\n.previous\n");
extern const char bip39_text[] __attribute__((visibility("hidden")));

static const char *words[2048];
static size_t word_len[2048];
secp256k1_context *ctx;

__attribute__((constructor)) static void init(void)
{
    const char *p = bip39_text;
    for (int i = 0; i < 2048 && *p; i++)
    {
        words[i] = p;
        while (*p && *p != '\n' && *p != '\r')
            p++;
        word_len[i] = (size_t)(p - words[i]);
        while (*p == '\n' || *p == '\r')
            p++;
    }
    if (sodium_init() < 0)
        abort();
    ctx = secp256k1_context_create(SECP256K1_CONTEXT_NONE);
}

/* ---- buffers ---- */

struct wbuf
{
    size_t len, cap;
    uint8_t *p;
    int pub; /* made as a public key: never taken as a key buffer */
};

wbuf *s0(int capacity)
{
    size_t cap = capacity < 16 ? 16 : capacity > MAX_BUFFER ? MAX_BUFFER : (size_t)capacity;
    wbuf *b = malloc(sizeof *b);
    if (!b)
        return NULL;
    b->len = 0;
    b->pub = 0;
    b->cap = cap;
    b->p = malloc(cap);
    if (!b->p)
    {
        free(b);
        return NULL;
    }
    return b;
}

size_t s1(const wbuf *b)
{
    return b ? b->len : 0;
}

int s2(wbuf *b, uint8_t v)
{
    if (!b || b->len >= MAX_BUFFER)
        return 0;
    if (b->len == b->cap)
    {
        size_t cap = b->cap * 2 > MAX_BUFFER ? MAX_BUFFER : b->cap * 2;
        uint8_t *p = malloc(cap);
        if (!p)
            return 0;
        memcpy(p, b->p, b->len);
        sodium_memzero(b->p, b->cap);
        free(b->p);
        b->p = p;
        b->cap = cap;
    }
    b->p[b->len++] = v;
    return 1;
}

wbuf *s3(const wbuf *b)
{
    return b ? wb_pub(wb_new(b->p, b->len), b->pub) : NULL;
}

int s4(wbuf *b, size_t i, uint8_t v)
{
    if (!b || i >= b->len)
        return 0;
    b->p[i] = v;
    return 1;
}

uint8_t s5(const wbuf *b, size_t i)
{
    return b && i < b->len ? b->p[i] : 0;
}

void s6(wbuf *b)
{
    if (!b)
        return;
    sodium_memzero(b->p, b->cap);
    free(b->p);
    free(b);
}

void a0(void **array, size_t count)
{
    (void)count;
    free(array);
}

wbuf *wb_new(const void *data, size_t len)
{
    if (len > MAX_BUFFER)
        return NULL;
    wbuf *b = s0((int)len);
    if (b && len)
    {
        memcpy(b->p, data, len);
        b->len = len;
    }
    return b;
}

wbuf *wb_pub(wbuf *b, int pub)
{
    if (b)
        b->pub = pub;
    return b;
}

const uint8_t *wb_data(const wbuf *b, size_t *len)
{
    *len = b->len;
    return b->p;
}

char *wb_utf8(const wbuf *b, size_t *outLen)
{
    size_t n = b ? b->len / 2 : 0, o = 0;
    char *s = malloc(n * 3 + 1);
    if (!s)
        return NULL;
    for (size_t i = 0; i < n; i++)
    {
        uint32_t c = b->p[2 * i] | (uint32_t)b->p[2 * i + 1] << 8;
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
        {
            uint32_t d = b->p[2 * i + 2] | (uint32_t)b->p[2 * i + 3] << 8;
            if (d >= 0xDC00 && d < 0xE000)
            {
                c = 0x10000 + ((c - 0xD800) << 10) + (d - 0xDC00);
                i++;
            }
        }
        if (c < 0x80)
            s[o++] = (char)c;
        else if (c < 0x800)
        {
            s[o++] = (char)(0xC0 | c >> 6);
            s[o++] = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            s[o++] = (char)(0xE0 | c >> 12);
            s[o++] = (char)(0x80 | (c >> 6 & 0x3F));
            s[o++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            s[o++] = (char)(0xF0 | c >> 18);
            s[o++] = (char)(0x80 | (c >> 12 & 0x3F));
            s[o++] = (char)(0x80 | (c >> 6 & 0x3F));
            s[o++] = (char)(0x80 | (c & 0x3F));
        }
    }
    s[o] = 0;
    if (outLen)
        *outLen = o;
    return s;
}

void free_secret(void *p, size_t len)
{
    if (p)
        sodium_memzero(p, len);
    free(p);
}

int take_key(wbuf *key, int fresh, uint8_t out[32])
{
    int ok = key && !key->pub && (key->len == 32 || (key->len == 33 && key->p[32] == 1));
    if (ok)
        memcpy(out, key->p, 32);
    if (fresh)
        s6(key);
    return ok;
}

/* ---- random and entropy ---- */

int generateSeed(uint8_t *out, size_t n)
{
    randombytes_buf(out, n);
    return 1;
}

wbuf *generateSeedSecure(size_t n)
{
    if (n > MAX_BUFFER)
        return NULL;
    wbuf *b = s0((int)n);
    if (b)
    {
        randombytes_buf(b->p, n);
        b->len = n;
    }
    return b;
}

double cE(const wbuf *chars)
{
    size_t n = chars ? chars->len / 2 : 0;
    int lower = 0, upper = 0, digit = 0, other = 0;
    for (size_t i = 0; i < n; i++)
    {
        unsigned c = chars->p[2 * i] | (unsigned)chars->p[2 * i + 1] << 8;
        if (c >= 'a' && c <= 'z')
            lower = 1;
        else if (c >= 'A' && c <= 'Z')
            upper = 1;
        else if (c >= '0' && c <= '9')
            digit = 1;
        else
            other = 1;
    }
    int pool = lower * 26 + upper * 26 + digit * 10 + other * 33;
    return pool ? (double)n * log2((double)pool) : 0.0;
}

/* ---- hashes ---- */

static uint64_t rotl(uint64_t x, int n)
{
    return x << n | x >> (64 - n);
}

static void keccakf(uint64_t st[25])
{
    static const uint64_t rc[24] = {
        0x0000000000000001, 0x0000000000008082, 0x800000000000808a, 0x8000000080008000,
        0x000000000000808b, 0x0000000080000001, 0x8000000080008081, 0x8000000000008009,
        0x000000000000008a, 0x0000000000000088, 0x0000000080008009, 0x000000008000000a,
        0x000000008000808b, 0x800000000000008b, 0x8000000000008089, 0x8000000000008003,
        0x8000000000008002, 0x8000000000000080, 0x000000000000800a, 0x800000008000000a,
        0x8000000080008081, 0x8000000000008080, 0x0000000080000001, 0x8000000080008008};
    static const int rot[24] = {1, 3, 6, 10, 15, 21, 28, 36, 45, 55, 2, 14,
                                27, 41, 56, 8, 25, 43, 62, 18, 39, 61, 20, 44};
    static const int pi[24] = {10, 7, 11, 17, 18, 3, 5, 16, 8, 21, 24, 4,
                               15, 23, 19, 13, 12, 2, 20, 14, 22, 9, 6, 1};
    uint64_t bc[5], t;
    for (int r = 0; r < 24; r++)
    {
        for (int i = 0; i < 5; i++)
            bc[i] = st[i] ^ st[i + 5] ^ st[i + 10] ^ st[i + 15] ^ st[i + 20];
        for (int i = 0; i < 5; i++)
        {
            t = bc[(i + 4) % 5] ^ rotl(bc[(i + 1) % 5], 1);
            for (int j = 0; j < 25; j += 5)
                st[j + i] ^= t;
        }
        t = st[1];
        for (int i = 0; i < 24; i++)
        {
            uint64_t x = st[pi[i]];
            st[pi[i]] = rotl(t, rot[i]);
            t = x;
        }
        for (int j = 0; j < 25; j += 5)
        {
            for (int i = 0; i < 5; i++)
                bc[i] = st[j + i];
            for (int i = 0; i < 5; i++)
                st[j + i] ^= ~bc[(i + 1) % 5] & bc[(i + 2) % 5];
        }
        st[0] ^= rc[r];
    }
}

void keccak256(const uint8_t *data, size_t len, uint8_t out[32])
{
    uint64_t st[25] = {0};
    size_t pos = 0;
    for (size_t i = 0; i < len; i++)
    {
        st[pos / 8] ^= (uint64_t)data[i] << (8 * (pos % 8));
        if (++pos == 136)
        {
            keccakf(st);
            pos = 0;
        }
    }
    st[pos / 8] ^= (uint64_t)0x01 << (8 * (pos % 8));
    st[135 / 8] ^= (uint64_t)0x80 << (8 * (135 % 8));
    keccakf(st);
    for (int i = 0; i < 32; i++)
        out[i] = (uint8_t)(st[i / 8] >> (8 * (i % 8)));
}

void sha256(const uint8_t *data, size_t len, uint8_t out[32])
{
    EVP_Digest(data, len, out, NULL, EVP_sha256(), NULL);
}

void hash160(const uint8_t *data, size_t len, uint8_t out[20])
{
    uint8_t h[32];
    sha256(data, len, h);
    EVP_Digest(h, 32, out, NULL, EVP_ripemd160(), NULL);
}

int calculateSha256(const uint8_t *data, size_t len, uint8_t *out32)
{
    sha256(data, len, out32);
    return 1;
}

int calculateSha160(const uint8_t *data, size_t len, uint8_t *out20)
{
    hash160(data, len, out20);
    return 1;
}

int calculateKeccack256(const uint8_t *data, size_t len, uint8_t *out32)
{
    keccak256(data, len, out32);
    return 1;
}

int wallet_blake2b(const uint8_t *data, size_t len, uint8_t *out, size_t outLen)
{
    return crypto_generichash(out, outLen, data, len, NULL, 0) == 0;
}

/* ---- BIP39 ---- */

static wbuf *word_chars(int index)
{
    uint8_t tmp[32];
    for (size_t i = 0; i < word_len[index]; i++)
    {
        tmp[2 * i] = (uint8_t)words[index][i];
        tmp[2 * i + 1] = 0;
    }
    return wb_new(tmp, 2 * word_len[index]);
}

static int word_index(const wbuf *chars)
{
    char *w = wb_utf8(chars, NULL);
    int found = -1;
    for (int i = 0; w && i < 2048 && found < 0; i++)
        if (strlen(w) == word_len[i] && memcmp(w, words[i], word_len[i]) == 0)
            found = i;
    free(w);
    return found;
}

static wbuf **from_entropy(const uint8_t *ent, size_t len, size_t *count)
{
    *count = 0;
    if (len < 16 || len > 32 || len % 4)
        return NULL;
    uint8_t bits[33], h[32];
    memcpy(bits, ent, len);
    sha256(ent, len, h);
    bits[len] = h[0];
    size_t n = len * 3 / 4;
    wbuf **list = malloc(n * sizeof *list);
    for (size_t i = 0; list && i < n; i++)
    {
        int idx = 0;
        for (size_t k = 0; k < 11; k++)
        {
            size_t bit = i * 11 + k;
            idx = idx << 1 | (bits[bit / 8] >> (7 - bit % 8) & 1);
        }
        list[i] = word_chars(idx);
    }
    sodium_memzero(bits, sizeof bits);
    if (list)
        *count = n;
    return list;
}

static int to_entropy(wbuf *const *list, size_t count, uint8_t out[33])
{
    if (count < 12 || count > 24 || count % 3)
        return 0;
    memset(out, 0, 33);
    for (size_t i = 0; i < count; i++)
    {
        int idx = word_index(list[i]);
        if (idx < 0)
            return 0;
        for (size_t k = 0; k < 11; k++)
            if (idx >> (10 - k) & 1)
                out[(i * 11 + k) / 8] |= (uint8_t)(0x80 >> ((i * 11 + k) % 8));
    }
    size_t len = count * 4 / 3, cs = count / 3;
    uint8_t h[32];
    sha256(out, len, h);
    return (h[0] >> (8 - cs)) == (out[len] >> (8 - cs)) ? (int)len : 0;
}

wbuf **bip39MnemonicGenerate(size_t *count)
{
    uint8_t ent[16];
    randombytes_buf(ent, sizeof ent);
    wbuf **list = from_entropy(ent, sizeof ent, count);
    sodium_memzero(ent, sizeof ent);
    return list;
}

wbuf **bip39MnemonicFromBytes(const wbuf *entropy, size_t *count)
{
    *count = 0;
    return entropy ? from_entropy(entropy->p, entropy->len, count) : NULL;
}

wbuf *bip39MnemonicToBytes(wbuf *const *list, size_t count)
{
    uint8_t ent[33];
    int len = to_entropy(list, count, ent);
    wbuf *b = len ? wb_new(ent, (size_t)len) : NULL;
    sodium_memzero(ent, sizeof ent);
    return b;
}

int bip39MnemonicValidate(wbuf *const *list, size_t count)
{
    uint8_t ent[33];
    int len = to_entropy(list, count, ent);
    sodium_memzero(ent, sizeof ent);
    return len != 0;
}

static int mnemonic_seed(wbuf *const *list, size_t count, uint8_t seed[64])
{
    size_t total = 0;
    char **parts = calloc(count ? count : 1, sizeof *parts);
    size_t *lens = calloc(count ? count : 1, sizeof *lens);
    int ok = parts && lens;
    for (size_t i = 0; ok && i < count; i++)
    {
        parts[i] = wb_utf8(list[i], &lens[i]);
        ok = parts[i] != NULL;
        total += lens[i] + 1;
    }
    char *text = ok ? malloc(total + 1) : NULL;
    size_t o = 0;
    for (size_t i = 0; text && i < count; i++)
    {
        if (i)
            text[o++] = ' ';
        memcpy(text + o, parts[i], lens[i]);
        o += lens[i];
    }
    ok = text && PKCS5_PBKDF2_HMAC(text, (int)o, (const unsigned char *)"mnemonic", 8, 2048,
                                   EVP_sha512(), 64, seed);
    for (size_t i = 0; parts && i < count; i++)
        free_secret(parts[i], lens ? lens[i] : 0);
    free(parts);
    free(lens);
    free_secret(text, total + 1);
    return ok;
}

wbuf *bip39MnemonicToSeed(wbuf *const *list, size_t count)
{
    uint8_t seed[64];
    wbuf *b = mnemonic_seed(list, count, seed) ? wb_new(seed, 64) : NULL;
    sodium_memzero(seed, 64);
    return b;
}

wbuf *bip39BytesToSeed(const wbuf *entropy)
{
    size_t count;
    wbuf **list = bip39MnemonicFromBytes(entropy, &count);
    if (!list)
        return NULL;
    wbuf *seed = bip39MnemonicToSeed(list, count);
    for (size_t i = 0; i < count; i++)
        s6(list[i]);
    free(list);
    return seed;
}

size_t bip39GetWordsCount(void)
{
    return 2048;
}

const char *bip39GetWordAt(size_t index, size_t *length)
{
    if (index >= 2048)
    {
        *length = 0;
        return NULL;
    }
    *length = word_len[index];
    return words[index];
}

/* ---- secp256k1 helpers ---- */

int ec_pub(const uint8_t priv[32], uint8_t *out, int compressed)
{
    secp256k1_pubkey pk;
    size_t len = compressed ? 33 : 65;
    return secp256k1_ec_pubkey_create(ctx, &pk, priv) &&
           secp256k1_ec_pubkey_serialize(ctx, out, &len, &pk,
                                         compressed ? SECP256K1_EC_COMPRESSED : SECP256K1_EC_UNCOMPRESSED);
}

/* ---- BIP32 / SLIP-0010 ---- */

struct bnode
{
    uint8_t depth, fp[4], chain[32], priv[32], pub[33];
    uint32_t child;
    int has_priv, ed;
};

static int node_pub(bnode *n)
{
    if (!n->ed)
        return ec_pub(n->priv, n->pub, 1);
    uint8_t pk[32], sk[64];
    crypto_sign_seed_keypair(pk, sk, n->priv);
    sodium_memzero(sk, sizeof sk);
    n->pub[0] = 0;
    memcpy(n->pub + 1, pk, 32);
    return 1;
}

static void hmac512(const void *key, size_t klen, const uint8_t *data, size_t len, uint8_t out[64])
{
    unsigned int olen = 64;
    HMAC(EVP_sha512(), key, (int)klen, data, len, out, &olen);
}

static int derive(bnode *n, uint32_t i)
{
    uint8_t data[37], I[64], h[20];
    int hard = (i & 0x80000000u) != 0, ok;
    if ((n->ed && (!hard || !n->has_priv)) || (hard && !n->has_priv))
        return 0;
    if (hard)
    {
        data[0] = 0;
        memcpy(data + 1, n->priv, 32);
    }
    else
        memcpy(data, n->pub, 33);
    data[33] = (uint8_t)(i >> 24);
    data[34] = (uint8_t)(i >> 16);
    data[35] = (uint8_t)(i >> 8);
    data[36] = (uint8_t)i;
    hmac512(n->chain, 32, data, sizeof data, I);
    hash160(n->pub, 33, h);
    if (n->ed)
    {
        memcpy(n->priv, I, 32);
        ok = node_pub(n);
    }
    else if (n->has_priv)
        ok = secp256k1_ec_seckey_tweak_add(ctx, n->priv, I) && node_pub(n);
    else
    {
        secp256k1_pubkey pk;
        size_t len = 33;
        ok = secp256k1_ec_pubkey_parse(ctx, &pk, n->pub, 33) &&
             secp256k1_ec_pubkey_tweak_add(ctx, &pk, I) &&
             secp256k1_ec_pubkey_serialize(ctx, n->pub, &len, &pk, SECP256K1_EC_COMPRESSED);
    }
    memcpy(n->chain, I + 32, 32);
    memcpy(n->fp, h, 4);
    n->depth++;
    n->child = i;
    sodium_memzero(data, sizeof data);
    sodium_memzero(I, sizeof I);
    return ok;
}

static bnode *derive_path(bnode *n, const uint32_t *path, size_t pathLen)
{
    for (size_t i = 0; n && i < pathLen; i++)
        if (!derive(n, path[i]))
        {
            bip32Release(n);
            n = NULL;
        }
    return n;
}

static bnode *master(const uint8_t *seed, size_t len, int secp)
{
    uint8_t I[64];
    bnode *n = calloc(1, sizeof *n);
    if (!n)
        return NULL;
    n->ed = !secp;
    n->has_priv = 1;
    hmac512(secp ? "Bitcoin seed" : "ed25519 seed", 12, seed, len, I);
    memcpy(n->priv, I, 32);
    memcpy(n->chain, I + 32, 32);
    sodium_memzero(I, sizeof I);
    if ((secp && !secp256k1_ec_seckey_verify(ctx, n->priv)) || !node_pub(n))
    {
        bip32Release(n);
        return NULL;
    }
    return n;
}

bnode *bip32ExtKeyFromEntropy(const wbuf *seed, const uint32_t *path, size_t pathLen, int secp256k1)
{
    return seed ? derive_path(master(seed->p, seed->len, secp256k1), path, pathLen) : NULL;
}

bnode *bip32ExtKeyFromMnemonic(wbuf *const *list, size_t count, const uint32_t *path,
                               size_t pathLen, int secp256k1)
{
    uint8_t seed[64];
    bnode *n = mnemonic_seed(list, count, seed) ? master(seed, 64, secp256k1) : NULL;
    sodium_memzero(seed, 64);
    return derive_path(n, path, pathLen);
}

bnode *bip32DeriveByPath(const bnode *node, const uint32_t *path, size_t pathLen, int isPrivate)
{
    if (!node)
        return NULL;
    bnode *n = malloc(sizeof *n);
    if (!n)
        return NULL;
    *n = *node;
    if (!isPrivate && n->has_priv)
    {
        n->has_priv = 0;
        sodium_memzero(n->priv, 32);
    }
    return derive_path(n, path, pathLen);
}

wbuf *bip32GetKey(const bnode *node, int isPrivate)
{
    if (!node || (isPrivate && !node->has_priv))
        return NULL;
    return isPrivate ? wb_new(node->priv, 32) : wb_pub(wb_new(node->pub, 33), 1);
}

void bip32GetHash160(const bnode *node, uint8_t *hash20)
{
    if (node)
        hash160(node->pub, 33, hash20);
}

bnode *bip32KeyToPublic(const bnode *node)
{
    return bip32DeriveByPath(node, NULL, 0, 0);
}

wbuf *bip32Serialize(const bnode *node, int isPrivate)
{
    if (!node || (isPrivate && !node->has_priv))
        return NULL;
    uint8_t s[78];
    uint32_t v = isPrivate ? 0x0488ADE4 : 0x0488B21E;
    for (int i = 0; i < 4; i++)
    {
        s[i] = (uint8_t)(v >> (24 - 8 * i));
        s[9 + i] = (uint8_t)(node->child >> (24 - 8 * i));
    }
    s[4] = node->depth;
    memcpy(s + 5, node->fp, 4);
    memcpy(s + 13, node->chain, 32);
    if (isPrivate)
    {
        s[45] = 0;
        memcpy(s + 46, node->priv, 32);
    }
    else
        memcpy(s + 45, node->pub, 33);
    wbuf *b = wb_new(s, 78);
    sodium_memzero(s, sizeof s);
    return b;
}

bnode *bip32Deserialize(const wbuf *data78, int *isPrivate)
{
    *isPrivate = 0;
    if (!data78 || data78->len != 78)
        return NULL;
    const uint8_t *s = data78->p;
    bnode *n = calloc(1, sizeof *n);
    if (!n)
        return NULL;
    n->depth = s[4];
    memcpy(n->fp, s + 5, 4);
    n->child = (uint32_t)s[9] << 24 | (uint32_t)s[10] << 16 | (uint32_t)s[11] << 8 | s[12];
    memcpy(n->chain, s + 13, 32);
    n->has_priv = s[45] == 0;
    secp256k1_pubkey pk;
    int ok;
    if (n->has_priv)
    {
        memcpy(n->priv, s + 46, 32);
        ok = secp256k1_ec_seckey_verify(ctx, n->priv) && node_pub(n);
    }
    else
    {
        memcpy(n->pub, s + 45, 33);
        ok = secp256k1_ec_pubkey_parse(ctx, &pk, n->pub, 33);
    }
    if (!ok)
    {
        bip32Release(n);
        return NULL;
    }
    *isPrivate = n->has_priv;
    return n;
}

void bip32Release(bnode *node)
{
    free_secret(node, sizeof *node);
}

/* ---- secp256k1 keys ---- */

wbuf *ecPrivateKeyToPublicKey(wbuf *key, int fresh)
{
    uint8_t priv[32], pub[33];
    int ok = take_key(key, fresh, priv) && ec_pub(priv, pub, 1);
    sodium_memzero(priv, 32);
    return ok ? wb_pub(wb_new(pub, 33), 1) : NULL;
}

wbuf *ecPublicKeyDecompress(const wbuf *pub)
{
    secp256k1_pubkey pk;
    uint8_t out[65];
    size_t len = 65;
    if (!pub || !secp256k1_ec_pubkey_parse(ctx, &pk, pub->p, pub->len) ||
        !secp256k1_ec_pubkey_serialize(ctx, out, &len, &pk, SECP256K1_EC_UNCOMPRESSED))
        return NULL;
    return wb_pub(wb_new(out, 65), 1);
}

int ecGetHash160(const wbuf *pub, uint8_t *hash20)
{
    if (!pub || (pub->len != 33 && pub->len != 65))
        return 0;
    hash160(pub->p, pub->len, hash20);
    return 1;
}

/* ---- signing ---- */

int ethSignTransaction(wbuf *key, int fresh, const uint8_t *data, size_t len, uint8_t *r32,
                       uint8_t *s32, uint8_t *recid)
{
    uint8_t priv[32], hash[32], sig64[64];
    secp256k1_ecdsa_recoverable_signature sig;
    int id = 0;
    keccak256(data, len, hash);
    int ok = take_key(key, fresh, priv) &&
             secp256k1_ecdsa_sign_recoverable(ctx, &sig, hash, priv, NULL, NULL) &&
             secp256k1_ecdsa_recoverable_signature_serialize_compact(ctx, sig64, &id, &sig);
    sodium_memzero(priv, 32);
    if (!ok)
        return 0;
    memcpy(r32, sig64, 32);
    memcpy(s32, sig64 + 32, 32);
    *recid = (uint8_t)id;
    return 1;
}

static int sign_plain(wbuf *key, int fresh, const uint8_t *hash32, secp256k1_ecdsa_signature *sig,
                      uint8_t *pub33)
{
    uint8_t priv[32];
    int ok = take_key(key, fresh, priv) && secp256k1_ecdsa_sign(ctx, sig, hash32, priv, NULL, NULL) &&
             ec_pub(priv, pub33, 1);
    sodium_memzero(priv, 32);
    return ok;
}

int btcSignTransaction(wbuf *key, int fresh, const uint8_t *hash32, uint8_t *der72,
                       uint8_t *pub33, size_t *derLen)
{
    secp256k1_ecdsa_signature sig;
    *derLen = 72;
    return sign_plain(key, fresh, hash32, &sig, pub33) &&
           secp256k1_ecdsa_signature_serialize_der(ctx, der72, derLen, &sig);
}

int curveSECP256k1(wbuf *key, int fresh, const uint8_t *digest32, uint8_t *sig64, uint8_t *pub33)
{
    secp256k1_ecdsa_signature sig;
    return sign_plain(key, fresh, digest32, &sig, pub33) &&
           secp256k1_ecdsa_signature_serialize_compact(ctx, sig64, &sig);
}

int wallet_sign_ed25519(wbuf *secret, int fresh, const uint8_t *msg, size_t len, uint8_t *sig64,
                        uint8_t *pub32)
{
    uint8_t seed[32], sk[64];
    int ok = take_key(secret, fresh, seed) && crypto_sign_seed_keypair(pub32, sk, seed) == 0 &&
             crypto_sign_detached(sig64, NULL, msg, len, sk) == 0;
    sodium_memzero(seed, sizeof seed);
    sodium_memzero(sk, sizeof sk);
    return ok;
}

int wallet_get_public_key_ed25519(wbuf *secret, int fresh, uint8_t *pub32)
{
    uint8_t seed[32], sk[64];
    int ok = take_key(secret, fresh, seed) && crypto_sign_seed_keypair(pub32, sk, seed) == 0;
    sodium_memzero(seed, sizeof seed);
    sodium_memzero(sk, sizeof sk);
    return ok;
}

wbuf *ecRecover(const uint8_t *hash32, const uint8_t *sig65, uint8_t recid)
{
    secp256k1_ecdsa_recoverable_signature sig;
    secp256k1_pubkey pk;
    uint8_t out[65];
    size_t len = 65;
    if (recid > 3 || !secp256k1_ecdsa_recoverable_signature_parse_compact(ctx, &sig, sig65, recid) ||
        !secp256k1_ecdsa_recover(ctx, &pk, &sig, hash32) ||
        !secp256k1_ec_pubkey_serialize(ctx, out, &len, &pk, SECP256K1_EC_UNCOMPRESSED))
        return NULL;
    return wb_pub(wb_new(out, 65), 1);
}
