/*
 * native-lib.so: the native wallet library behind NativeWalletMethods.cs.
 *
 * Conventions:
 * - "buffer" (wbuf *) is the native byte buffer behind NativeBuffer (s0..s6). Every buffer a
 *   function returns is new and owned by the caller, who frees it with s6 (C# wraps it).
 * - A char buffer holds UTF-16LE text (2 bytes a char, low byte first). Words and passwords come
 *   in as char buffers; native code converts them to UTF-8 for BIP39, PBKDF2, scrypt and BIP38.
 * - A key buffer is a private key of 32 bytes, or 33 with a trailing 0x01 meaning "compressed"
 *   (WIF style); only the first 32 bytes are the secret. A buffer made as a public key (bip32GetKey
 *   with isPrivate 0, ecPrivateKeyToPublicKey, ecPublicKeyDecompress, ecRecover, and copies of
 *   them) is never taken as a key buffer: signing with it fails.
 * - "fresh" (C# bool, the key's HasHandle): true means the key buffer was made for this call
 *   (bip32GetKey copy) and is freed (s6) by the callee after use, on success and failure alike;
 *   false means the callee leaves it alone.
 * - C# bool arguments and results are 4-byte ints here (default bool marshalling): 0 false, 1 true.
 * - Arrays (uint8_t *out...) are caller-owned C# byte[] of the stated size.
 * - bip32 nodes (bnode *) are native objects released with bip32Release.
 * - A function returning a pointer returns NULL on any failure.
 */
#ifndef WALLET_H
#define WALLET_H

#include <stddef.h>
#include <stdint.h>

typedef struct wbuf wbuf;
typedef struct bnode bnode;

/* ---- byte buffer (at most 65536 bytes) ---- */
wbuf *s0(int capacity);                              /* new empty buffer; capacity is a hint (0 ok) */
size_t s1(const wbuf *b);                            /* length */
int s2(wbuf *b, uint8_t v);                          /* append; 0 when full (65536) */
wbuf *s3(const wbuf *b);                             /* new copy */
int s4(wbuf *b, size_t i, uint8_t v);                /* set byte i; 0 when i >= length */
uint8_t s5(const wbuf *b, size_t i);                 /* byte i (0 when i >= length) */
void s6(wbuf *b);                                    /* wipe and free; NULL ignored */
void a0(void **array, size_t count);                 /* frees only the malloc'd pointer array that
                                                        bip39MnemonicGenerate/FromBytes returned, not
                                                        the buffers in it (C# wraps and frees those) */

/* ---- random ---- */
int generateSeed(uint8_t *out, size_t n);            /* fills out[n] with random bytes; 1 */
wbuf *generateSeedSecure(size_t n);                  /* new buffer of n random bytes */

/* ---- password entropy ---- */
double cE(const wbuf *chars);                        /* char buffer -> UTF-16 units * log2(pool), pool =
                                                        sum of classes present: a-z 26, A-Z 26,
                                                        0-9 10, anything else 33; 0 when empty */

/* ---- BIP39 (English list built in) ---- */
wbuf **bip39MnemonicGenerate(size_t *count);         /* 12 words from 16 random bytes: malloc'd
                                                        array of *count new char buffers (one word
                                                        each); free the array with a0 */
wbuf **bip39MnemonicFromBytes(const wbuf *entropy, size_t *count); /* entropy 16..32 bytes, a
                                                        multiple of 4 -> words, same shape as
                                                        Generate */
wbuf *bip39MnemonicToBytes(wbuf *const *words, size_t count); /* char-buffer words -> new entropy
                                                        buffer; NULL on unknown word, bad count
                                                        (12,15,18,21,24) or bad checksum */
int bip39MnemonicValidate(wbuf *const *words, size_t count); /* 1 when ToBytes would succeed */
wbuf *bip39MnemonicToSeed(wbuf *const *words, size_t count); /* 64-byte seed: PBKDF2-HMAC-SHA512
                                                        (words joined by ' ', salt "mnemonic",
                                                        2048 rounds); words are not checked */
wbuf *bip39BytesToSeed(const wbuf *entropy);         /* entropy -> words -> 64-byte seed */
size_t bip39GetWordsCount(void);                     /* 2048 */
const char *bip39GetWordAt(size_t index, size_t *length); /* pointer into the static list (ASCII,
                                                        not NUL-terminated; do not free) and its
                                                        length; NULL when index >= 2048 */

/* ---- BIP32 / SLIP-0010 ---- */
/* secp256k1 = 1: BIP32 ("Bitcoin seed"); 0: SLIP-0010 ed25519 ("ed25519 seed", hardened only).
   Path indices >= 0x80000000 are hardened. */
bnode *bip32ExtKeyFromEntropy(const wbuf *seed, const uint32_t *path, size_t pathLen, int secp256k1);
                                                     /* seed buffer bytes -> master -> path */
bnode *bip32ExtKeyFromMnemonic(wbuf *const *words, size_t count, const uint32_t *path,
                               size_t pathLen, int secp256k1); /* bip39MnemonicToSeed, then as above */
bnode *bip32DeriveByPath(const bnode *node, const uint32_t *path, size_t pathLen, int isPrivate);
                                                     /* new node; isPrivate and node has a private
                                                        key -> private derivation, else public
                                                        derivation (non-hardened secp256k1 only) */
wbuf *bip32GetKey(const bnode *node, int isPrivate); /* 1 -> new 32-byte private key (NULL on a
                                                        public node); 0 -> new 33-byte compressed
                                                        public key (ed25519: 0x00 || 32-byte key) */
void bip32GetHash160(const bnode *node, uint8_t *hash20); /* RIPEMD160(SHA256(33-byte public key)) */
bnode *bip32KeyToPublic(const bnode *node);          /* new node without the private key */
wbuf *bip32Serialize(const bnode *node, int isPrivate); /* new 78-byte buffer: version (xprv
                                                        0x0488ADE4 / xpub 0x0488B21E), depth, parent
                                                        fingerprint, child number, chain code, key
                                                        (0x00 || priv, or public 33); NULL when
                                                        private is asked of a public node */
bnode *bip32Deserialize(const wbuf *data78, int *isPrivate); /* 78 bytes -> new secp256k1 node;
                                                        *isPrivate = key byte 45 is 0x00 */
void bip32Release(bnode *node);                      /* wipe and free; NULL ignored */

/* ---- secp256k1 keys ---- */
wbuf *ecPrivateKeyToPublicKey(wbuf *key, int fresh); /* key buffer -> new 33-byte compressed key */
wbuf *ecPublicKeyDecompress(const wbuf *pub);        /* 33 or 65 bytes -> new 65-byte key (input
                                                        not freed) */
int ecGetHash160(const wbuf *pub, uint8_t *hash20);  /* hash160 of the buffer's bytes as given
                                                        (33 or 65); 0 on other lengths */

/* ---- hashes (1 on success) ---- */
int calculateSha256(const uint8_t *data, size_t len, uint8_t *out32);
int calculateSha160(const uint8_t *data, size_t len, uint8_t *out20); /* RIPEMD160(SHA256(data)) */
int calculateKeccack256(const uint8_t *data, size_t len, uint8_t *out32); /* Keccak-256, pad 0x01 */
int wallet_blake2b(const uint8_t *data, size_t len, uint8_t *out, size_t outLen); /* unkeyed,
                                                        outLen 16..64 */

/* ---- Web3 Secret Storage v3 ---- */
/* dk = KDF(UTF-8 password); AES-CTR key = dk[0..keyBits/8) (128 -> AES-128, 256 -> AES-256);
   mac = Keccak-256(dk[16..32) || ciphertext). Published v3 test vectors: pbkdf2 c=262144;
   scrypt n=262144 r=1 p=8 (not r=8 p=1). */
int keystoreEncryptScrypt(const wbuf *value, const wbuf *password, uint8_t *ciphertext,
                          uint8_t *iv16, uint8_t *salt32, uint8_t *mac32, int64_t n, int32_t r,
                          int32_t p, size_t dkLen, size_t keyBits);
                                                     /* makes random iv and salt, writes
                                                        ciphertext (value's length), iv, salt, mac
                                                        into the caller's arrays; 1 on success */
wbuf *keystoreDecryptScrypt(const wbuf *password, const uint8_t *mac, const uint8_t *iv,
                            size_t ivLen, const uint8_t *ciphertext, size_t ctLen, int64_t n,
                            int32_t r, int32_t p, const uint8_t *salt, size_t saltLen,
                            size_t dkLen, size_t keyBits, size_t macLen);
                                                     /* new plaintext buffer; NULL on MAC
                                                        mismatch (wrong password), or unless
                                                        ivLen 16, macLen 32, dkLen 32..1024,
                                                        keyBits 128 or 256 */
wbuf *keystoreDecryptPbkdf2Sha256(const wbuf *password, const uint8_t *mac, const uint8_t *iv,
                                  size_t ivLen, const uint8_t *ciphertext, size_t ctLen, int32_t c,
                                  const uint8_t *salt, size_t saltLen, size_t dkLen,
                                  size_t keyBits, size_t macLen); /* as above, PBKDF2-HMAC-SHA256 */

/* ---- BIP38 (non-EC-multiply) ---- */
int bip38FromPrivateKey(uint8_t *out39, const wbuf *key, int compressed, const wbuf *password);
                                                     /* out39 = 0x01 0x42 flag(0xC0 / 0xE0
                                                        compressed) addresshash[4] encrypted[32]
                                                        (no base58check; C# adds it); compressed
                                                        when the argument is true or the key
                                                        buffer is 33 bytes ending 0x01; 1 on
                                                        success */
wbuf *bip38ToPrivateKey(const uint8_t *in39, const wbuf *password);
                                                     /* new key buffer: 32 bytes, + 0x01 when the
                                                        flag says compressed; NULL on a wrong
                                                        password (address hash mismatch) or bad
                                                        prefix */

/* ---- base58check key text (char buffers) ---- */
wbuf *base58DecodeWif(const wbuf *chars);            /* WIF -> new key buffer (32, + 0x01 when
                                                        compressed); NULL on a bad checksum/shape */
wbuf *base58DecodeExtKey(const wbuf *chars);         /* xprv text (78 bytes) -> new 33-byte buffer:
                                                        private key + 0x01; NULL for xpub or bad
                                                        checksum */

/* ---- signing (1 on success; key buffers follow the "fresh" rule) ---- */
int ethSignTransaction(wbuf *key, int fresh, const uint8_t *data, size_t len, uint8_t *r32,
                       uint8_t *s32, uint8_t *recid); /* signs Keccak-256(data), RFC6979,
                                                        low-S; *recid 0 or 1 (C# adds 27 / EIP-155) */
int btcSignTransaction(wbuf *key, int fresh, const uint8_t *hash32, uint8_t *der72,
                       uint8_t *pub33, size_t *derLen); /* signs the 32-byte sighash as given
                                                        (low-S); DER into der72 and its length into
                                                        *derLen (no sighash byte); pub33 = the
                                                        key's compressed public key */
int curveSECP256k1(wbuf *key, int fresh, const uint8_t *digest32, uint8_t *sig64,
                   uint8_t *pub33);                  /* signs the 32-byte digest as given; sig64 =
                                                        compact r || s (low-S); pub33 = compressed
                                                        public key */
int wallet_sign_ed25519(wbuf *secret, int fresh, const uint8_t *msg, size_t len, uint8_t *sig64,
                        uint8_t *pub32);             /* secret's first 32 bytes are the Ed25519
                                                        seed; detached signature of msg and the
                                                        public key */
int wallet_get_public_key_ed25519(wbuf *secret, int fresh, uint8_t *pub32);
wbuf *ecRecover(const uint8_t *hash32, const uint8_t *sig65, uint8_t recid);
                                                     /* sig65[0..64) = r || s (sig65[64] ignored;
                                                        recid 0..3 given) -> new 65-byte
                                                        uncompressed public key */

#endif
