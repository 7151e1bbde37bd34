/*
 * Stand-in for the four gdi32.dll brush functions that Puzzle.Windows.NativeMethods calls
 * (CreateSolidBrush, CreatePatternBrush, CreateHatchBrush, DeleteObject), for Mono on systems
 * without Windows' gdi32. It draws nothing: it keeps a table of the brushes it made and hands
 * out their handles. Puzzle.dll.config maps gdi32.dll to this library on Mono only.
 */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>

enum brush_kind { BRUSH_SOLID, BRUSH_PATTERN, BRUSH_HATCH };

struct brush {
	uintptr_t handle;
	enum brush_kind kind;
	int color;
	int hatch_style;
	void *bitmap;
	struct brush *next;
};

/* Handles start above any stock object index, and none is handed out twice. */
static uintptr_t next_handle = 0x10000;
static struct brush *brushes;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

static void *add_brush(enum brush_kind kind, int color, int hatch_style, void *bitmap)
{
	struct brush *b = malloc(sizeof *b);

	if (b == NULL)
		return NULL;

	b->kind = kind;
	b->color = color;
	b->hatch_style = hatch_style;
	b->bitmap = bitmap;

	pthread_mutex_lock(&lock);
	b->handle = next_handle++;
	b->next = brushes;
	brushes = b;
	pthread_mutex_unlock(&lock);

	return (void *)b->handle;
}

void *CreateSolidBrush(int color)
{
	return add_brush(BRUSH_SOLID, color, 0, NULL);
}

void *CreatePatternBrush(void *bitmap)
{
	return bitmap == NULL ? NULL : add_brush(BRUSH_PATTERN, 0, 0, bitmap);
}

void *CreateHatchBrush(int style, int color)
{
	return add_brush(BRUSH_HATCH, color, style, NULL);
}

/* Frees a brush made here and answers nonzero; answers 0 for any other handle. */
int DeleteObject(void *object)
{
	struct brush **link, *found = NULL;

	pthread_mutex_lock(&lock);
	for (link = &brushes; *link != NULL; link = &(*link)->next) {
		if ((*link)->handle == (uintptr_t)object) {
			found = *link;
			*link = found->next;
			break;
		}
	}
	pthread_mutex_unlock(&lock);

	free(found);
	return found != NULL;
}
