#!/usr/bin/env python3
"""Stand-in for the servers the programs talk to and that can't be had here: the cafe's cloud
backend ({state, des, data} routes), the local billing server (/8q/... routes, {code, msg, data}),
and the push receivers (/dbz/receive, /webhook), which print what they get.
Answers are computed from the request and the members, machines and seats held in memory.
Usage: backend.py PORT [PORT ...]   (test set-up: POST /stub/member, GET /stub/pushes)"""
import hashlib, json, sys, threading, time, uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

SALT = "YOUR_SIGN_SALT"
lock = threading.RLock()
areas = [{"areaid": 1, "areaname": "大厅"}, {"areaid": 2, "areaname": "包间"}]
machines = [{"machineid": i, "machinename": "A%02d" % i, "areaid": 1 if i < 4 else 2} for i in range(1, 9)]
member_types = [{"membertypeid": 1, "membertypename": "普通会员"}, {"membertypeid": 2, "membertypename": "临时卡"}]
periods = [{"id": 1, "periodname": "包夜", "price": 2000, "periodstr": "22:00-08:00", "periodtypestr": "时段", "regionidstr": "1,2"}]
campaigns = [{"membertype": 1, "rechargefee": 5000, "additionalfee": 500}, {"membertype": 2, "rechargefee": 10000, "additionalfee": 1500}]
bar = {"account": "bar", "password": "bar", "userId": 7, "firstchargeminimoney": 1000, "chargeminimoney": 500}
members, seats, orders, pushes, tokens, bq_orders, queues = {}, [], [], [], set(), set(), {}
next_id = [1]


def new_id():
    next_id[0] += 1
    return next_id[0]


def member_view(m):
    v = {k: m[k] for k in ("account", "membername", "membertype", "sex", "birthday", "basebalance", "awardbalance",
                           "tempbalance", "createtime", "lastofftime", "encryptaccount", "active")}
    v["membertypestr"] = next(t["membertypename"] for t in member_types if t["membertypeid"] == m["membertype"])
    v["netbarOnline"] = m["online"]
    return v


def add_member(f):
    account = f.get("account") or ""
    if not account or account in members:
        return None
    m = {"account": account, "membername": f.get("membername") or "", "membertype": int(f.get("membertype") or 1),
         "sex": int(f.get("sex") or 0), "birthday": f.get("birthday") or "", "password": f.get("password") or "",
         "basebalance": int(f.get("basebalance") or 0), "awardbalance": int(f.get("awardbalance") or 0),
         "tempbalance": 0, "createtime": int(time.time()), "lastofftime": 0, "active": False, "bound": bool(f.get("bound")),
         "encryptaccount": f.get("encryptaccount") or hashlib.md5(account.encode()).hexdigest()[:16], "online": None}
    members[account] = m
    return m


def machine(name):
    return next((x for x in machines if x["machinename"] == name), None)


def login(m, pcname):
    pc = machine(pcname)
    if pc is None:
        return "机器不存在"
    if any(o["online"] and o["online"]["machinename"] == pcname and o is not m for o in members.values()):
        return "机器已被占用"
    area = next(a for a in areas if a["areaid"] == pc["areaid"])
    m["online"] = {"machinename": pcname, "areaname": area["areaname"], "onlinestarttime": int(time.time()),
                   "hourprice": 500, "periodname": "", "uniacid": 1, "gid": 0}
    return None


def cloud(path, f, headers):
    """Returns (state, des, data) for a cloud backend route."""
    m = members.get(f.get("account") or "")
    by_enc = next((x for x in members.values() if x["encryptaccount"] == f.get("encryptAccount")), None)
    if path == "/netbar/login/web":
        if f.get("account") != bar["account"] or f.get("password") != bar["password"]:
            return 1, "账号或密码错误", None
        token = uuid.uuid4().hex
        tokens.add(token)
        return 0, "ok", {"token": token, "auth": {"user": {"userId": bar["userId"]}}}
    if path == "/admin/tariff/getNetbarByGid":
        if headers.get("token") not in tokens:
            return -1, "令牌无效", None
        return 0, "ok", {k: bar[k] for k in ("firstchargeminimoney", "chargeminimoney")}
    if path == "/member/add":
        return (0, "ok", None) if add_member(f) else (1, "账号为空或已存在", None)
    if path.startswith("/netbar/admin/netbarMachine/netbar/"):
        return 0, "ok", [{"machinename": x["machinename"], "machineid": x["machineid"],
                          "netbarArea": next(a for a in areas if a["areaid"] == x["areaid"])} for x in machines]
    if path.startswith("/netbar/admin/netbarPeriod/"):
        return 0, "ok", periods
    if path == "/netbar/admin/weekRate":
        if not any(a["areaid"] == int(f.get("areaid") or 0) for a in areas) or \
                not any(t["membertypeid"] == int(f.get("typeid") or 0) for t in member_types):
            return 1, "区域或会员类型不存在", None
        price = 300 + 200 * int(f["areaid"]) + 100 * int(f["typeid"])
        return 0, "ok", {"areaid": int(f["areaid"]), "typeid": int(f["typeid"]), "startprice": price,
                         "mincostprice": price // 2, "price": "%.2f" % (price / 100)}
    if path == "/order/queryRechargeCompaignListByMobile":
        t = f.get("membertype")
        return 0, "ok", [c for c in campaigns if t is None or c["membertype"] == int(t)]
    if path == "/surf/loadOnlineMembers":
        online = [member_view(x) for x in members.values() if x["online"]]
        return 0, "ok", {"areaList": areas, "pcList": machines, "memberTypeList": member_types, "onlineList": online}
    if path == "/surf/queryByMachineName":
        on = next((x for x in members.values() if x["online"] and x["online"]["machinename"] == f.get("machinename")), None)
        return (0, "ok", member_view(on)) if on else (1, "机器未上机", None)
    if path == "/good/order/bmsQueryOrders":
        b, e = int(f.get("beginTime") or 0), int(f.get("endTime") or 0)
        return 0, "ok", {"list": [o for o in orders if b <= o["createtime"] <= e]}
    if path == "/member/third/query":
        x = by_enc or m
        return (0, "ok", member_view(x)) if x and x["bound"] else (1, "会员未绑定", None)
    if path == "/surf/third/active":
        if not by_enc or not by_enc["bound"]:
            return 1, "会员未绑定", None
        by_enc["active"] = True
        return 0, "ok", None
    if path == "/netbar/game/machineInfo":
        return 0, "ok", [{"machinename": x["machinename"], "online": any(o["online"] and o["online"]["machinename"] == x["machinename"]
                          for o in members.values()), "encryptaccount": next((o["encryptaccount"] for o in members.values()
                          if o["online"] and o["online"]["machinename"] == x["machinename"]), "")} for x in machines]
    if path in ("/netbar/mobile/reserveSeat/selectReserveSeatMsgByGIDAndAccount", "/netbar/mobile/reserveSeat/reserveCancel",
                "/netbar/mobile/reserveSeat/reserveSingleCancel") and m is None:
        return 1, "会员不存在", None
    if path == "/netbar/mobile/reserveSeat/selectReserveSeatMsgByGIDAndAccount":
        mine = [s for s in seats if s["account"] == m["account"]]
        return 0, "ok", mine or None
    if path == "/netbar/mobile/reserveSeat/reserveCancel":
        found = [s for s in seats if s["id"] == int(f.get("id") or 0) and s["account"] == m["account"]]
        if not found:
            return 1, "订座不存在", None
        seats.remove(found[0])
        return 0, "ok", None
    if path == "/netbar/mobile/reserveSeat/reserveSingleCancel":
        info_id = int(f.get("reserveSeatInfoId") or 0)
        for s in seats:
            if s["account"] == m["account"] and any(i["id"] == info_id for i in s["infos"]):
                s["infos"] = [i for i in s["infos"] if i["id"] != info_id]
                return 0, "ok", None
        return 1, "订座不存在", None
    if m is None:
        return 1, "会员不存在", None
    if path == "/member/queryByAccount":
        return 0, "ok", member_view(m)
    if path == "/order/chargeMember":
        fee = int(f.get("basebalance") or 0)
        if fee <= 0:
            return 1, "充值金额无效", None
        m["basebalance"] += fee
        return 0, "ok", None
    if path == "/admin/member/changeBalance":
        base, award = int(f.get("base") or 0), int(f.get("award") or 0)
        if m["basebalance"] + base < 0 or m["awardbalance"] + award < 0:
            return 1, "余额不足", None
        m["basebalance"] += base
        m["awardbalance"] += award
        return 0, "ok", None
    if path == "/surf/active":
        m["active"] = True
        return 0, "ok", None
    if path == "/surf/login":
        err = login(m, f.get("pcName"))
        return (1, err, None) if err else (0, "ok", None)
    if path == "/surf/logoff":
        if not m["online"] or m["online"]["machinename"] != f.get("pcName"):
            return 1, "会员未在此机器上机", None
        m["online"], m["lastofftime"] = None, int(time.time())
        return 0, "ok", None
    if path == "/surf/changePc":
        if not m["online"] or m["online"]["machinename"] != f.get("sourcePc"):
            return 1, "会员未在原机器上机", None
        err = login(m, f.get("desPc"))
        return (1, err, None) if err else (0, "ok", None)
    if path == "/surf/activePeriod":
        p = next((x for x in periods if x["id"] == int(f.get("ruleid") or 0)), None)
        if p is None or m["basebalance"] < p["price"]:
            return 1, "包时段不存在或余额不足", None
        m["basebalance"] -= p["price"]
        if m["online"]:
            m["online"]["periodname"] = p["periodname"]
        return 0, "ok", None
    if path == "/netbar/mobile/reserveSeat/reserve":
        infos, i = [], 0
        while ("reserveSeatInfos[%d].machinename" % i) in f:
            name = f["reserveSeatInfos[%d].machinename" % i]
            if machine(name) is None:
                return 1, "机器不存在：" + name, None
            infos.append({"id": new_id(), "machinename": name, "areaid": int(f["reserveSeatInfos[%d].areaid" % i]),
                          "machineid": int(f["reserveSeatInfos[%d].machineid" % i])})
            i += 1
        if not infos:
            return 1, "未选择机器", None
        seat = {"id": new_id(), "account": m["account"], "starttime": int(f.get("starttime") or 0),
                "endtime": int(f.get("endtime") or 0), "seatKey": str(1000 + next_id[0]), "infos": infos}
        seats.append(seat)
        return 0, "ok", None
    if path == "/member/newScanUnlock":
        key = hashlib.md5((f.get("gid", "") + f.get("pcname", "") + f.get("time", "") + SALT).encode()).hexdigest()
        if key != f.get("key"):
            return 1, "签名错误", None
        seat = next((s for s in seats if s["account"] == m["account"] and s["seatKey"] == f.get("reserveSeatKey")
                     and any(i["machinename"] == f.get("pcname") for i in s["infos"])), None)
        if seat is None:
            return 1, "解锁码无效", None
        err = login(m, f.get("pcname"))
        return (1, err, None) if err else (0, "ok", None)
    return 404, "未知接口：" + path, None


def billing(method, path, f):
    """Returns (code, msg, data) for the local billing server's /8q routes."""
    if path == "/8q/client/list":
        qid = uuid.uuid4().hex[:8]
        queues[qid] = [{"computer_name": x["machinename"], "xy_user_id": next((o["encryptaccount"] for o in members.values()
                        if o["online"] and o["online"]["machinename"] == x["machinename"]), "")} for x in machines]
        return 0, "ok", qid
    if path == "/8q/async/result":
        if f.get("queue_id") not in queues:
            return 1, "队列不存在", None
        rows = []
        for r in queues[f["queue_id"]]:
            m = next((o for o in members.values() if r["xy_user_id"] and o["encryptaccount"] == r["xy_user_id"]), None)
            rows.append(dict(r, **({"level_name": member_view(m)["membertypestr"], "balance_amount": m["basebalance"],
                                    "balance_fee": m["awardbalance"], "birthday": m["birthday"],
                                    "sex": 2 if m["sex"] == 0 else 1} if m else {})))
        return 0, "ok", rows
    if path == "/8q/member/balance":
        m = next((o for o in members.values() if o["encryptaccount"] == f.get("xy_user_id")), None)
        if m is None:
            return 1, "会员不存在", None
        if method == "GET":
            return 0, "ok", {"balance": m["basebalance"]}
        if not f.get("order_id") or f["order_id"] in bq_orders or int(f.get("money") or 0) <= 0:
            return 1, "订单号重复或金额无效", None
        bq_orders.add(f["order_id"])
        m["awardbalance"] += int(f["money"])
        return 0, "ok", {"balance": m["basebalance"]}
    return 404, "未知接口：" + path, None


class Handler(BaseHTTPRequestHandler):
    def log_message(self, *args):
        pass

    def reply(self, obj):
        body = json.dumps(obj, ensure_ascii=False).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json;charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def handle_any(self, method):
        url = urlparse(self.path)
        raw = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode()
        f = {k: v[-1] for k, v in parse_qs(url.query).items()}
        if "json" in (self.headers.get("Content-Type") or ""):
            parsed = json.loads(raw) if raw.strip().startswith("{") else raw
        else:
            f.update({k: v[-1] for k, v in parse_qs(raw, keep_blank_values=True).items()})
            parsed = None
        with lock:
            if url.path in ("/dbz/receive", "/webhook"):
                pushes.append({"path": url.path, "body": raw})
                print("push %s %s" % (url.path, raw), flush=True)
                return self.reply({"state": 0, "des": "ok"} if url.path == "/dbz/receive" else {"errcode": 0})
            if url.path == "/stub/member":
                m = add_member(parsed) or members.get(parsed.get("account"))
                m.update({k: v for k, v in parsed.items() if k in m})
                if parsed.get("pcName"):
                    login(m, parsed["pcName"])
                return self.reply({"state": 0, "data": member_view(m)})
            if url.path == "/stub/pushes":
                return self.reply(pushes)
            if url.path.startswith("/8q/"):
                code, msg, data = billing(method, url.path, parsed if isinstance(parsed, dict) else f)
                return self.reply({"code": code, "msg": msg, "data": data})
            state, des, data = cloud(url.path, f, {k.lower(): v for k, v in self.headers.items()})
            self.reply({"state": state, "des": des, "data": data})

    def do_GET(self):
        self.handle_any("GET")

    def do_POST(self):
        self.handle_any("POST")


if __name__ == "__main__":
    now = int(time.time())
    orders.append({"orderid": 1, "account": "", "membername": "散客", "encryptaccount": "", "createtime": now, "paytime": now,
                   "wayName": "现金", "productList": [{"productId": 1, "productName": "矿泉水", "cateName": "饮料",
                                                     "price": 200, "len": 2, "remark": ""}]})
    servers = [ThreadingHTTPServer(("0.0.0.0", int(p)), Handler) for p in sys.argv[1:] or ["18080"]]
    for s in servers[1:]:
        threading.Thread(target=s.serve_forever, daemon=True).start()
    print("backend stand-in listening on " + ", ".join(sys.argv[1:] or ["18080"]), flush=True)
    servers[0].serve_forever()
