/*
 * Stand-in for the Windows C and C++ runtime DLLs that src/Module1.cs imports (msvcrt.dll,
 * msvcr110.dll, msvcp110.dll, ucrtbased.dll and the api-ms-win-*.dll names). One library serves
 * all of those names (stubs/CrtResolver.cs points the imports at it). Only the imports that the
 * jobs reach are here, with the meaning that their signatures and call sites give them:
 *   new, delete, malloc, free   memory from an arena mapped below 2 GiB, because Module1 keeps
 *                               addresses in 32-bit ints; a freed block is used again
 *   memset, memcpy, memcmp, strcmp   handed on to libc
 *   afs(tag, text)     makes a tag from a C string (the one afs overload that is called)
 *   aft(tag)           destroys a tag
 *   afu(tag)           the tag's text
 *   agg(tag, other)    assigns one tag to another (the one agg overload that is called)
 *   agh, ahm(tag, i)   the address of character i (const and non-const)
 *   agi(tag)           the tag's length
 *   agk(tag, src, pos, count)   assigns count characters of src from pos
 *   agw(tag, other)    swaps two tags
 *   agy(tag, other)    true when the first tag orders before the second
 *   _invalid_parameter_noinfo   reports and aborts
 * A tag (std.StepTag, 28 bytes) is laid out here as: +0 the arena address of its nul-terminated
 * text, +4 its length, +8 the room for text; the rest is unused.
 */
#define _GNU_SOURCE
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <pthread.h>
#include <sys/mman.h>

#ifndef MAP_FIXED_NOREPLACE
#define MAP_FIXED_NOREPLACE 0x100000
#endif

void abort(void); /* not stdlib.h: this file defines its own malloc and free */

#define ARENA_SIZE (256u << 20)
#define CLASSES 25 /* block sizes 16 << class, up to the whole arena */

static unsigned char *arena, *arena_top;
static void *free_blocks[CLASSES];
static pthread_mutex_t arena_lock = PTHREAD_MUTEX_INITIALIZER;

static void fail(const char *what) {
	fprintf(stderr, "crt stand-in: %s\n", what);
	abort();
}

/* Maps the arena at the first free place from 256 MiB up that ends below 2 GiB. */
static void map_arena(void) {
	for (uintptr_t at = 0x10000000u; at + ARENA_SIZE <= 0x80000000u; at += 0x10000000u) {
		void *p = mmap((void *)at, ARENA_SIZE, PROT_READ | PROT_WRITE,
			MAP_PRIVATE | MAP_ANONYMOUS | MAP_NORESERVE | MAP_FIXED_NOREPLACE, -1, 0);
		if (p == (void *)at) {
			arena = arena_top = p;
			return;
		}
		if (p != MAP_FAILED)
			munmap(p, ARENA_SIZE); /* an old kernel took the address as a hint only */
	}
	fail("no room below 2 GiB for the arena");
}

/* Each block has an 8-byte header holding its size class; a freed block goes on its class's list. */
static void *arena_alloc(size_t size) {
	unsigned cls = 0;
	while (((size_t)16 << cls) < size + 8) {
		if (++cls == CLASSES)
			fail("allocation larger than the arena");
	}
	pthread_mutex_lock(&arena_lock);
	if (arena == NULL)
		map_arena();
	unsigned char *block = free_blocks[cls];
	if (block != NULL) {
		free_blocks[cls] = *(void **)(block + 8);
	} else if ((size_t)(arena + ARENA_SIZE - arena_top) >= ((size_t)16 << cls)) {
		block = arena_top;
		arena_top += (size_t)16 << cls;
	} else {
		pthread_mutex_unlock(&arena_lock);
		fail("arena exhausted");
	}
	*(uint64_t *)block = cls;
	pthread_mutex_unlock(&arena_lock);
	return block + 8;
}

static void arena_free(void *p) {
	if (p == NULL)
		return;
	unsigned char *block = (unsigned char *)p - 8;
	unsigned cls = (unsigned)*(uint64_t *)block;
	pthread_mutex_lock(&arena_lock);
	*(void **)(block + 8) = free_blocks[cls];
	free_blocks[cls] = block;
	pthread_mutex_unlock(&arena_lock);
}

void *new(unsigned int size) { return arena_alloc(size); }
void delete(void *p) { arena_free(p); }
void *malloc(unsigned int size) { return arena_alloc(size); }
void free(void *p) { arena_free(p); }

void *memset(void *p, int c, unsigned int n) { return __builtin_memset(p, c, n); }
void *memcpy(void *d, const void *s, unsigned int n) { return __builtin_memcpy(d, s, n); }
int memcmp(const void *a, const void *b, unsigned int n) { return __builtin_memcmp(a, b, n); }
int strcmp(const char *a, const char *b) { return __builtin_strcmp(a, b); }

void _invalid_parameter_noinfo(void) { fail("invalid parameter"); }

/* The tag's fields: its text, length and room. */
typedef struct { uint32_t text, length, room; unsigned char unused[16]; } tag;

static char *text_of(const tag *t) { return (char *)(uintptr_t)t->text; }

/* Sets the tag's text to the n characters at s; the old room is kept when it is large enough. */
static tag *set_text(tag *t, const char *s, unsigned n) {
	if (t->text == 0 || t->room < n) {
		char *room = arena_alloc(n + 1);
		__builtin_memcpy(room, s, n);
		arena_free(text_of(t));
		t->text = (uint32_t)(uintptr_t)room;
		t->room = n;
	} else {
		__builtin_memmove(text_of(t), s, n);
	}
	text_of(t)[n] = 0;
	t->length = n;
	return t;
}

tag *afs(tag *t, const char *s) {
	t->text = t->length = t->room = 0;
	return set_text(t, s, (unsigned)__builtin_strlen(s));
}

void aft(tag *t) {
	arena_free(text_of(t));
	t->text = t->length = t->room = 0;
}

const char *afu(tag *t) { return t->text != 0 ? text_of(t) : ""; }

tag *agg(tag *t, tag *other) { return t == other ? t : set_text(t, afu(other), other->length); }

char *agh(tag *t, unsigned i) { return text_of(t) + i; }
char *ahm(tag *t, unsigned i) { return text_of(t) + i; }
unsigned agi(tag *t) { return t->length; }

tag *agk(tag *t, tag *src, unsigned pos, unsigned count) {
	if (pos > src->length)
		fail("tag position out of range");
	if (count > src->length - pos)
		count = src->length - pos;
	return set_text(t, afu(src) + pos, count);
}

void agw(tag *a, tag *b) {
	tag swap = *a;
	*a = *b;
	*b = swap;
}

unsigned char agy(tag *a, tag *b) {
	unsigned n = a->length < b->length ? a->length : b->length;
	int order = __builtin_memcmp(afu(a), afu(b), n);
	return order < 0 || (order == 0 && a->length < b->length);
}
