/* Stand-in for the native DORNEMEX_XInput library (XInput pads on Windows), imported by
   src/DORNEMEX/Platform/PC/XInputImport.cs. No pad is ever connected here: GetState and SetState
   answer ERROR_DEVICE_NOT_CONNECTED, as XInput does for an empty slot.
   Build: cc -shared -fPIC -o libDORNEMEX_XInput.so DORNEMEX_XInput.c */
#define ERROR_DEVICE_NOT_CONNECTED 1167

typedef void (*log_fn_t)(const char **msg);
static log_fn_t s_log;

void Initialize(log_fn_t log_fn) { s_log = log_fn; }
int GetState(int user_index, void *state) { (void)user_index; (void)state; return ERROR_DEVICE_NOT_CONNECTED; }
int SetState(int user_index, void *vibration) { (void)user_index; (void)vibration; return ERROR_DEVICE_NOT_CONNECTED; }
