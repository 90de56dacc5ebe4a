#!/bin/sh
# Starts RENVOLOR (the launcher in launcher/) from the folder this script sits in, in the background, as
# the updater and the one-shot commands expect. Its output goes to save/logs/launcher.out.
cd "$(dirname "$0")" || exit 1
mkdir -p save/logs
nohup ./launcher/RENVOLOR >> save/logs/launcher.out 2>&1 &
