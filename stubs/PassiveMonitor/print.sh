#!/bin/sh
# Stand-in for a passive radon monitor (RS300, RS800 or SN1027) printing its test on its serial
# port. socat makes a pty pair in place of the serial cable: the program opens one end as its port,
# and this command prints a printout file to the other end, a line at a time as the monitor does.
#
# Usage: print.sh PRINTOUT MONITOR_END [SECONDS_PER_LINE]
#   PRINTOUT          a monitor's printout, e.g. Spruce.Mocks/src/Resources/crCapture20180515_RS300.txt
#   MONITOR_END       the monitor's end of the pty pair
#   SECONDS_PER_LINE  pause after each line (default 0.05)
set -eu
if [ $# -lt 2 ]; then
    echo "Usage: $0 PRINTOUT MONITOR_END [SECONDS_PER_LINE]" >&2
    exit 2
fi
pause="${3:-0.05}"
while IFS= read -r line || [ -n "$line" ]; do
    printf '%s\n' "$line"
    sleep "$pause"
done < "$1" > "$2"
