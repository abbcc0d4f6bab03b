// Stand-in for the device's mail composer that Email.cs reaches through DllImport("__Internal").
#include <stdio.h>

void _CallEmail(const char* title, const char* message, const char* recipient)
{
	printf("[device] mail composer: to %s, title %s, message %s\n", recipient, title, message);
	fflush(stdout);
}
