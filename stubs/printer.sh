#!/usr/bin/env bash
# Printer stand-in: CUPS with the cups-pdf virtual printer (Debian's cups and
# printer-driver-cups-pdf). It takes print jobs like a printer and writes each one as a PDF
# into cups-pdf's output folder (${HOME}/PDF of the job's user, /root/PDF for root).
# Starts cupsd if it isn't running, adds the queue and makes it the default; safe to run twice.
set -euo pipefail
QUEUE=FireFormPDF

running() { lpstat -r 2>/dev/null | grep -q "is running"; }
running || cupsd
for attempt in $(seq 1 30); do
    running && break
    sleep 1
done

lpadmin -p "$QUEUE" -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
lpadmin -d "$QUEUE"
lpstat -d
