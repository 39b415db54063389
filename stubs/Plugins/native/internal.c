/* Stand-in, written for this project, for the iOS native plugin functions the app binds with
 * DllImport("__Internal") (SMS sheet, Intrasonics decoder start/stop, audio session category, unlocked
 * assets of the former app). Built as lib__Internal.so by stubs/Plugins/Plugins.csproj; .NET finds it
 * beside the assemblies. A plain phone: each call is printed to stdout and noted; standInCalls() hands the
 * notes to tests. Strings are UTF-8; returned strings are malloc'd because .NET frees them with free(). */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static char *calls;          /* every call so far, one line each */
static size_t callsLength;
static int assetsDeleted;    /* deleteUnlockedAssets was called: no more unlocked assets this run */

static const char *text(const char *s) { return s ? s : ""; }

static void note(const char *name, const char *a, const char *b, const char *c)
{
	size_t n = strlen(name) + strlen(text(a)) + strlen(text(b)) + strlen(text(c)) + 8;
	char *line = malloc(n);
	snprintf(line, n, "%s %s%s%s%s%s\n", name, text(a), b ? "|" : "", text(b), c ? "|" : "", text(c));
	pthread_mutex_lock(&lock);
	calls = realloc(calls, callsLength + strlen(line) + 1);
	strcpy(calls + callsLength, line);
	callsLength += strlen(line);
	pthread_mutex_unlock(&lock);
	printf("[native] %s", line);
	fflush(stdout);
	free(line);
}

/* Everything the phone was asked so far, one "name arg|arg|arg" line per call. */
char *standInCalls(void)
{
	pthread_mutex_lock(&lock);
	char *copy = strdup(calls ? calls : "");
	pthread_mutex_unlock(&lock);
	return copy;
}

int canSendSms(void) { return 1; }

void sendSms(const char *phoneNumber, const char *message, const char *alertMessageValues)
{
	note("sendSms", phoneNumber, message, alertMessageValues);
}

/* The decoder would answer with UnitySendMessage to this object; the host plays that part. */
void startIntrasonics(const char *callbackObjectName) { note("startIntrasonics", callbackObjectName, NULL, NULL); }
void stopIntrasonics(void) { note("stopIntrasonics", NULL, NULL, NULL); }

void setMicToPlayAndRecord(void) { note("setMicToPlayAndRecord", NULL, NULL, NULL); }
void setMicToSoloAmbient(void) { note("setMicToSoloAmbient", NULL, NULL, NULL); }
void setMicToCategory(const char *category) { note("setMicToCategory", category, NULL, NULL); }

/* The environment's UNLOCKED_ASSETS ("id|a|b|expiry|coupon" entries joined by "||"); "" when unset or deleted. */
char *getUnlockedAssets(void)
{
	const char *assets = assetsDeleted ? NULL : getenv("UNLOCKED_ASSETS");
	note("getUnlockedAssets", NULL, NULL, NULL);
	return strdup(assets ? assets : "");
}

void deleteUnlockedAssets(void)
{
	assetsDeleted = 1;
	note("deleteUnlockedAssets", NULL, NULL, NULL);
}
