#!/usr/bin/env bash
# The unit's SSH/SFTP server (Remote Configuration Manager, TsiSSH): Debian's openssh-server on
# 127.0.0.1:22, with the unit's folders /home/TSICFG/ (template files) and /home/TSICFG/TC2/
# (configurations and TSIROOT.TXT).
# The program logs in as TsiSSH.default_user / default_pw on TsiSSH.default_sshport; those values
# in the code are left as they are. Instead a local account, tsiunit, owns the unit's folders and
# may log in with a password from 127.0.0.1 only, and the program's settings SSHUser and
# SSHPassword (registry values under the program's own key, Config.SUBKEY, read at start) point
# it at that account. The password is made once, kept in /etc/ssh/tsiunit.password (root only)
# and written to the settings on each run. Idempotent; run as root.
set -euo pipefail
export DEBIAN_FRONTEND=noninteractive

need=""
[ -x /usr/sbin/sshd ] || need="$need openssh-server"
command -v csharp >/dev/null || need="$need mono-csharp-shell"
if [ -n "$need" ]; then
    apt-get update -qq
    apt-get install -y -qq $need >/dev/null
fi

user=tsiunit
id -u "$user" >/dev/null 2>&1 || useradd --create-home --shell /bin/sh "$user"
pwfile=/etc/ssh/tsiunit.password
if [ ! -s "$pwfile" ]; then
    (umask 077; head -c 18 /dev/urandom | base64 | tr -d '/+=' > "$pwfile")
fi
password=$(cat "$pwfile")
echo "$user:$password" | chpasswd

mkdir -p /home/TSICFG/TC2
chown -R "$user:$user" /home/TSICFG
chmod 755 /home/TSICFG /home/TSICFG/TC2

ssh-keygen -A >/dev/null
mkdir -p /run/sshd
conf=/etc/ssh/sshd_config_tsi
cat > "$conf" <<CONF
ListenAddress 127.0.0.1
Port 22
PidFile /run/sshd-tsi.pid
UsePAM no
PermitRootLogin no
PubkeyAuthentication no
KbdInteractiveAuthentication no
PasswordAuthentication no
AllowUsers $user@127.0.0.1
Subsystem sftp internal-sftp
Match User $user Address 127.0.0.1
    PasswordAuthentication yes
CONF
/usr/sbin/sshd -t -f "$conf"

if ! (exec 3<>/dev/tcp/127.0.0.1/22) 2>/dev/null; then
    /usr/sbin/sshd -f "$conf"
    for _ in $(seq 1 20); do
        (exec 3<>/dev/tcp/127.0.0.1/22) 2>/dev/null && break
        sleep 0.25
    done
fi

# The program's settings, in Mono's registry (the one the program reads when run as root).
# The key is read from the built program (bin/Debug/net48), so .ci/run builds before this runs.
exe="$(cd "$(dirname "$0")/../.." && pwd)/bin/Debug/net48/TallyConsoleApplication.exe"
csharp -e "var key = (string)System.Reflection.Assembly.LoadFrom(@\"$exe\").GetType(\"TallyConsoleApplication.Config\").GetField(\"SUBKEY\").GetValue(null); var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key); k.SetValue(\"SSHUser\", \"$user\"); k.SetValue(\"SSHPassword\", \"$password\"); k.Close();" >/dev/null
echo "ssh: sshd on 127.0.0.1:22 (account $user, /home/TSICFG/TC2/; settings SSHUser, SSHPassword)"
