#!/bin/sh
# Stand-in for the DRAMEVAN installer that the backend stand-in publishes: it only records that
# the program handed over to it after exiting.
echo "$(date '+%Y-%m-%d %H:%M:%S') DRAMEVAN installer stand-in ran" >> "${TMPDIR:-/tmp}/DRAMEVAN-installer.log"
