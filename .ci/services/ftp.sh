#!/usr/bin/env bash
# The unit's FTP server for session backups (TSIBackup, restore): a Debian vsftpd on 127.0.0.1:21
# allowing anonymous upload, folder creation and deletion in TSIBCKUP, the folder the program
# backs up into. The anonymous root itself stays read-only (vsftpd refuses a writable one), so
# TSIBCKUP is made here and the program's "make folder" finds it there. Idempotent; run as root.
set -euo pipefail

if ! command -v vsftpd >/dev/null; then
    export DEBIAN_FRONTEND=noninteractive
    apt-get update -qq
    apt-get install -y -qq vsftpd >/dev/null
    # The package's own service (all addresses, no anonymous login) is not the one used here.
    service vsftpd stop >/dev/null 2>&1 || true
fi

root=/srv/ftp
mkdir -p "$root/TSIBCKUP" /var/run/vsftpd/empty
chown root:root "$root"
chmod 755 "$root"
chown ftp:ftp "$root/TSIBCKUP"
chmod 755 "$root/TSIBCKUP"

conf=/etc/vsftpd-tsi.conf
cat > "$conf" <<CONF
listen=YES
listen_ipv6=NO
listen_address=127.0.0.1
listen_port=21
background=YES
anonymous_enable=YES
local_enable=NO
no_anon_password=YES
anon_root=$root
write_enable=YES
anon_upload_enable=YES
anon_mkdir_write_enable=YES
anon_other_write_enable=YES
anon_umask=022
pasv_enable=YES
pasv_min_port=40000
pasv_max_port=40100
seccomp_sandbox=NO
secure_chroot_dir=/var/run/vsftpd/empty
xferlog_enable=NO
CONF

if ! (exec 3<>/dev/tcp/127.0.0.1/21) 2>/dev/null; then
    vsftpd "$conf"
    for _ in $(seq 1 20); do
        (exec 3<>/dev/tcp/127.0.0.1/21) 2>/dev/null && break
        sleep 0.25
    done
fi
echo "ftp: vsftpd on 127.0.0.1:21 (anonymous, $root/TSIBCKUP writable)"
