#!/usr/bin/env bash
# Stand-in for the serial weighing scale (a device). It makes a pseudo-terminal with socat, linked
# at a ttyUSB name where the program's port list finds it, registers it as a "USB-SERIAL CH340"
# port in the device list that the WMI stand-in (stubs/Microsoft.Management.Infrastructure) reads,
# and sends the weight about ten times a second, as the small scale's lines ("9.862 kg\r\n") or,
# with "big", as the big scale's '='-separated frames with the digits reversed ("=268.900").
#
#   scale.sh [small|big]    run until stopped (Ctrl+C or kill); SCALE_PORT picks the link name
#   scale.sh set 1.250      change the weight (kg) that a running scale sends
set -eu
state="${TMPDIR:-/tmp}"
weight_file="$state/DRAMEVAN-scale-weight"
devices="$state/DRAMEVAN-devices.txt"
port="${SCALE_PORT:-/dev/ttyUSB0}"

mode="${1:-small}"
case "$mode" in
  set)
    echo "$2" > "$weight_file"
    exit 0 ;;
  _send)
    # Runs under socat, with stdout on the pseudo-terminal.
    while :; do
      weight=$(cat "$weight_file")
      if [ "$2" = big ]; then
        frame=$(printf '%07.3f' "$weight") reversed=""
        for ((i = ${#frame} - 1; i >= 0; i--)); do reversed+=${frame:i:1}; done
        printf '=%s' "$reversed"
      else
        printf '%.3f kg\r\n' "$weight"
      fi
      sleep 0.1
    done ;;
  small|big) format=$mode ;;
  *) echo "usage: $0 [small|big] | $0 set <kg>" >&2; exit 2 ;;
esac

[ -f "$weight_file" ] || echo 0.000 > "$weight_file"
cleanup() {
  sed -i "\|($port)|d" "$devices" 2>/dev/null || true
  kill "$(jobs -p)" 2>/dev/null || true
}
trap cleanup EXIT
trap 'exit 0' INT TERM
echo "USB-SERIAL CH340 ($port)" >> "$devices"
echo "scale stand-in on $port ($format scale); change the weight with: $0 set <kg>"
# socat waits until the program opens the port and ends when it closes it; each opening gets a
# new session, so nothing is sent while nobody listens.
while :; do
  socat pty,raw,echo=0,wait-slave,link="$port" SYSTEM:"exec '$0' _send $format" &
  wait $! || sleep 0.2
done
