/* placeholder */
int native_lib_placeholder(void) { return 0; }
